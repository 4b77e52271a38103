using System;
using System.Collections;
using System.Globalization;
using System.Reflection;
using System.Text;
using UnityEngine;
using Telretor;
using Telretor.Application;
using Telretor.Application.UI.Store;

/// <summary>
/// Starts the scene and plays the commands read from stdin, one per line, as the player and the
/// scene's touch panel and buttons would:
///   wait SECONDS            run frames at 60 a second
///   down X Y | move X Y | up X Y
///                           a pointer event at screen pixel (X, Y) to Control, then one frame
///   click PATH [NUMBER...]  a button: PATH leads from the controller (or from PurchaseManager,
///                           skins, achievement, app or Services) through fields, properties and list
///                           indexes to a public method, called with the numbers, or to a
///                           Telretor button, which is clicked; then one frame
///   show                    the state, the shown screens and popups with their texts, the
///                           counter and the character
/// Blank lines and lines starting with # are skipped. Progress is kept in PlayerPrefs.json.
/// </summary>
public static class Program
{
    private static Controller controller;

    public static void Main()
    {
        PlayerPrefs.path = "PlayerPrefs.json";
        Start();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length > 0 && !line.StartsWith("#"))
            {
                Command(line);
            }
        }
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Builds the scene and keeps its controller for the commands.
    /// </summary>
    public static Controller Start()
    {
        controller = Scene.Build();
        return controller;
    }

    public static void Command(string line)
    {
        string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        float x;
        float y;
        switch (words[0])
        {
            case "wait":
                if (words.Length == 2 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out x))
                {
                    Engine.Run(x);
                    return;
                }
                break;
            case "down":
            case "move":
            case "up":
                if (words.Length == 3 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out x) && float.TryParse(words[2], NumberStyles.Float, CultureInfo.InvariantCulture, out y))
                {
                    Pointer(words[0], x, y);
                    Engine.Frame();
                    return;
                }
                break;
            case "click":
                double[] numbers = new double[System.Math.Max(0, words.Length - 2)];
                for (int i = 0; i < numbers.Length; i++)
                {
                    if (!double.TryParse(words[i + 2], NumberStyles.Float, CultureInfo.InvariantCulture, out numbers[i]))
                    {
                        words = null;
                        break;
                    }
                }
                if (words != null && words.Length >= 2)
                {
                    Click(words[1], numbers);
                    return;
                }
                break;
            case "show":
                if (words.Length == 1)
                {
                    Show();
                    return;
                }
                break;
        }
        Console.WriteLine("unknown command: " + line);
    }

    private static void Pointer(string action, float x, float y)
    {
        Input.mousePosition = new Vector3(x, y, 0);
        switch (action)
        {
            case "down":
                Input.SetMouseButton(0, true);
                controller.control.OnPointerDown();
                break;
            case "move":
                controller.control.OnPointerMove();
                break;
            case "up":
                Input.SetMouseButton(0, false);
                controller.control.OnPointerUp();
                break;
        }
    }

    #region Click

    private static void Click(string path, double[] numbers)
    {
        string[] names = path.Split('.');
        object target = Root(names[0]);
        int i = 1;
        if (target == null)
        {
            target = controller;
            i = 0;
        }
        for (; target != null && i < names.Length; i++)
        {
            if (i == names.Length - 1 && names[i] != "Show" && !Visible(target))
            {
                Console.WriteLine("not shown: " + path);
                return;
            }
            if (i == names.Length - 1 && Call(target, names[i], numbers))
            {
                Engine.Frame();
                return;
            }
            target = Member(target, names[i]);
        }
        Telretor.Entities.Button button = target as Telretor.Entities.Button;
        if (button == null)
        {
            Console.WriteLine("unknown path: " + path);
            return;
        }
        if (!Visible(button))
        {
            Console.WriteLine("not shown: " + path);
            return;
        }
        if (!button.GetInteractions())
        {
            Console.WriteLine("not interactive: " + path);
            return;
        }
        Invoke(button, button.GetType().GetMethod("OnPointerClick", BindingFlags.Instance | BindingFlags.NonPublic), new object[0]);
        Engine.Frame();
    }

    /// <summary>
    /// Only what is on screen can be pressed: an object that is active and not scaled to zero.
    /// Show methods are pressed from elsewhere (the popups' Show from buttons on the screens).
    /// </summary>
    private static bool Visible(object target)
    {
        Component component = target as Component;
        if (component == null)
        {
            return true;
        }
        if (!component.gameObject.activeInHierarchy)
        {
            return false;
        }
        for (Transform t = component.transform; t != null; t = t.parent)
        {
            if (t.localScale.x == 0)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// The objects outside the controller that a path may start from.
    /// </summary>
    private static object Root(string name)
    {
        switch (name)
        {
            case "PurchaseManager":
                return PurchaseManager.GetInstance();
            case "skins":
                return controller.screens.store.GetElements();
            case "achievement":
                return GameObject.Find("Achievement").GetComponent<Achievement>();
            case "app":
                return controller.screens.menu.GetComponentInChildren<Telretor.Application.Entities.Application>(true);
            case "Services":
                return typeof(Telretor.Platform.Services);
        }
        return null;
    }

    private static object Member(object target, string name)
    {
        int index;
        IList list = target as IList;
        if (list != null)
        {
            return int.TryParse(name, out index) && index >= 0 && index < list.Count ? list[index] : null;
        }
        FieldInfo field = target.GetType().GetField(name);
        if (field != null)
        {
            return field.GetValue(target);
        }
        PropertyInfo property = target.GetType().GetProperty(name);
        return property != null && property.GetIndexParameters().Length == 0 ? property.GetValue(target) : null;
    }

    /// <summary>
    /// Calls the public method of that name that takes the given numbers; false if there is none.
    /// </summary>
    private static bool Call(object target, string name, double[] numbers)
    {
        int count = numbers.Length;
        Type type = target as Type;
        foreach (MethodInfo method in type != null ? type.GetMethods(BindingFlags.Static | BindingFlags.Public) : target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public))
        {
            ParameterInfo[] parameters = method.GetParameters();
            if (method.Name != name || parameters.Length < count || parameters.Length > count && !parameters[count].IsOptional
                || Array.Exists(parameters, q => q.Position < count && !typeof(IConvertible).IsAssignableFrom(q.ParameterType)))
            {
                continue;
            }
            object[] args = new object[parameters.Length];
            for (int i = 0; i < parameters.Length; i++)
            {
                Type parameterType = parameters[i].ParameterType;
                if (i >= count)
                {
                    args[i] = parameters[i].DefaultValue;
                }
                else if (parameterType.IsEnum)
                {
                    args[i] = Enum.ToObject(parameterType, (int)numbers[i]);
                }
                else
                {
                    args[i] = Convert.ChangeType(numbers[i], parameterType, CultureInfo.InvariantCulture);
                }
            }
            object result = Invoke(type != null ? null : target, method, args);
            if (method.ReturnType != typeof(void))
            {
                Console.WriteLine("= " + result);
            }
            return true;
        }
        return false;
    }

    private static object Invoke(object target, MethodInfo method, object[] args)
    {
        try
        {
            return method.Invoke(target, args);
        }
        catch (TargetInvocationException e)
        {
            Console.WriteLine("error: " + e.InnerException);
            return null;
        }
    }

    #endregion

    #region Show

    private static void Show()
    {
        Console.WriteLine("state " + controller.state + " (" + controller.gameType + ")");
        Shown(controller.screens);
        Shown(controller.popups);
        Counter.Values values = controller.counter.values;
        Console.WriteLine(string.Format(CultureInfo.InvariantCulture,
            "counter: gems {0}, track {1}, passLv {2}/{3}, flights {4}, shields {5}, distance {6}, best {7}",
            values.currency, values.track.current + 1, values.track.passLv, values.track.awardLv,
            Label(controller.counter.texts.fly), Label(controller.counter.texts.shield), values.distance, values.maxDistance));
        Telretor.Application.Entities.Character character = controller.character;
        Vector3 position = character.transform.position;
        int place = character.GetRacePosition();
        Console.WriteLine(string.Format(CultureInfo.InvariantCulture,
            "character: {0} at ({1:0.00}, {2:0.00}, {3:0.00}), speed {4:0.0}, place {5}, skin {6}",
            character.states.create ? "alive" : "gone", position.x, position.y, position.z, character.GetSpeed(), place > 0 ? place + controller.environment.PositionIndex(place) : "none",
            character.GetComponent<Renderer>().sharedMaterial.mainTexture != null ? character.GetComponent<Renderer>().sharedMaterial.mainTexture.name : "none"));
    }

    /// <summary>
    /// One line per created screen or popup of the group: its labels and the sprites of its
    /// images, shown ones only.
    /// </summary>
    private static void Shown(object group)
    {
        foreach (FieldInfo field in group.GetType().GetFields())
        {
            Node node = field.GetValue(group) as Node;
            if (node != null && node.states.create)
            {
                StringBuilder line = new StringBuilder(field.Name + ":");
                Describe(node.transform, line);
                Console.WriteLine(line);
            }
        }
    }

    /// <summary>
    /// What the player sees of the object and its children: texts, buttons, images with a sprite,
    /// the fill of bars (objects named ...Fill) and the state of store tiles. Inactive, fully
    /// transparent and zero-scaled objects are not seen.
    /// </summary>
    private static void Describe(Transform t, StringBuilder line)
    {
        if (!t.gameObject.activeInHierarchy || t.localScale.x == 0)
        {
            return;
        }
        UnityEngine.UI.Text text = t.GetComponent<UnityEngine.UI.Text>();
        if (text != null && text.text.Length > 0 && text.color.a > 0)
        {
            line.Append(" \"" + text.text + "\"");
        }
        UnityEngine.UI.Image image = t.GetComponent<UnityEngine.UI.Image>();
        bool sprite = image != null && image.sprite != null;
        if (sprite || t.GetComponent<Telretor.Entities.Button>() != null)
        {
            line.Append(" [" + t.name + (sprite ? ":" + image.sprite.name : "") + "]");
        }
        if (image != null && t.name.EndsWith("Fill"))
        {
            line.Append(string.Format(CultureInfo.InvariantCulture, " {0}={1:0.00}", t.name, image.fillAmount));
        }
        foreach (Transform child in t)
        {
            Describe(child, line);
        }
        Element tile = t.GetComponent<Element>();
        if (tile != null && tile.reference != null)
        {
            line.Append(" " + tile.reference.state);
        }
    }

    private static string Label(Telretor.Entities.Text text)
    {
        return text.GetComponent<UnityEngine.UI.Text>().text;
    }

    #endregion
}
