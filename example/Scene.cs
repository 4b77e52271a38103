/*
 * Builds the game's scene in code and returns its controller to the command runner. Build makes an
 * inactive root and an inactive prefab holder, then sets the controller's fields in a fixed order:
 * cameras, control, counter, curvature, race, environment, level data, pooled elements, character,
 * generator, the canvas screens and popups, then purchase manager and achievement. Later steps
 * read what earlier ones stored, so the order matters: the generator reads the figure pools, and
 * the store and task screens write labels into the counter. Fill then gives the behaviours' empty
 * inspector fields placeholder values, and only after that is the root activated.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Telretor;
using Telretor.Application;
using Telretor.Application.Achie;
using Telretor.Application.Misc;
using Telretor.Application.UI.Store;
using Entities = Telretor.Application.Entities;
using Generators = Telretor.Application.Generators;
using Screens = Telretor.Application.Screens;
using Popups = Telretor.Application.Popups;

/// <summary>
/// The game's scene: the controller and every object, pool and prefab its fields name, with the
/// components, tags, layers, colliders and inspector values the scripts need, and blank art. It is
/// built inactive and then activated, so Awake, OnEnable and Start run as on a scene load.
/// </summary>
public static class Scene
{
    /// <summary>
    /// Set at the start of Build. Generator reads its elements, and Fill uses it as the value for
    /// every field of type Controller, so it has to be assigned before either of them runs.
    /// </summary>
    private static Controller controller;
    /// <summary>
    /// Holder for the templates that pools copy. It stays inactive, so the behaviours on templates
    /// never wake.
    /// </summary>
    private static Transform prefabs;
    /// <summary>
    /// The one material that Model gives every renderer. Fill also uses it for any Material field.
    /// </summary>
    private static Material material;

    #region Scene

    public static Controller Build()
    {
        // The root starts inactive, so no behaviour under it runs Awake while its fields are still
        // half set.
        GameObject root = new GameObject("Scene");
        root.SetActive(false);
        // The prefab holder is a separate root and is not under the scene root. Activating the
        // scene therefore leaves templates inactive.
        prefabs = new GameObject("Prefabs").transform;
        prefabs.gameObject.SetActive(false);
        material = new Material(Shader.Find("Curved"));
        material.name = "Curved";

        // Parenting most objects under the root means the single SetActive(true) at the end wakes
        // them all together.
        controller = Make("Controller", root.transform).AddComponent<Controller>();
        controller.cameras = Cameras(root.transform);
        controller.control = Make("Control", root.transform).AddComponent<Control>();
        Control(controller.control);
        // The counter must exist before Screens runs, because the task and store screens store
        // their gem, flight and shield labels in controller.counter.texts.
        controller.counter = Make("Counter", root.transform).AddComponent<Counter>();
        controller.curvature = Make("Curvature", root.transform).AddComponent<Curvature>();
        Curvature(controller.curvature);
        controller.race = Make("Race", root.transform).AddComponent<Race>();
        controller.environment = Make("Environment", root.transform).AddComponent<Telretor.Application.Environment>();
        Environment(controller.environment);
        controller.levelData = Make("LevelData", root.transform).AddComponent<LevelData>();
        // Elements must come before Generator, which reads controller.elements.figure through the
        // static controller to build its scenario lists.
        controller.elements = Elements(Make("Elements", root.transform).transform);
        // The character gets its own World object, not a pool, so it is a single instance.
        controller.character = Character(Make("World", root.transform).transform);
        controller.generator = Generator(Make("Generator", root.transform));

        Transform canvas = Make("Canvas", root.transform).transform;
        controller.screens = Screens(canvas);
        controller.popups = Popups(canvas);

        Make("PurchaseManager", root.transform).AddComponent<PurchaseManager>();
        Achievement(Make("Achievement", root.transform).AddComponent<Achievement>());

        // The list is taken once, before any filling. Children that Fill adds are not in it, so
        // Fill recurses into them itself. Prefab behaviours are included so templates get their
        // fields too.
        foreach (MonoBehaviour behaviour in Behaviours(root.transform, prefabs))
        {
            Fill(behaviour, behaviour.gameObject);
        }

        // Activating last makes Awake, OnEnable and Start see fully set fields, as they would on a
        // scene load.
        root.SetActive(true);
        return controller;
    }

    private static Controller.Cameras Cameras(Transform parent)
    {
        Controller.Cameras cameras = new Controller.Cameras();
        // The rig carries a Node of its own. The main camera is its child, so moving the rig moves
        // the main camera. The UI camera sits directly under the scene root and does not follow
        // it.
        GameObject rig = Make("CameraRig", parent);
        rig.AddComponent<Node>();
        GameObject main = Make("MainCamera", rig.transform);
        cameras.main = main.AddComponent<Node>();
        main.AddComponent<Camera>();
        main.AddComponent<Telretor.Post.Grayscale>();
        GameObject ui = Make("UICamera", parent);
        cameras.ui = ui.AddComponent<Node>();
        // The UI camera is orthographic. The main camera keeps its default projection and carries
        // the grayscale effect.
        ui.AddComponent<Camera>().orthographic = true;
        return cameras;
    }

    /// <summary>
    /// 100 pixels of drag move the character one unit, over 5 frames. The camera follows half the
    /// character's x within ±2 at height 2.2 to 4 (1.5 above that while flying) and rolls 2 degrees
    /// per unit of x.
    /// </summary>
    private static void Control(Control control)
    {
        control.scale = 100;
        control.factor = 5;
        control.cameraPositionRangeMinX = -2;
        control.cameraPositionRangeMaxX = 2;
        control.cameraPositionRangeMinY = 2.2f;
        control.cameraPositionRangeMaxY = 4;
        control.cameraRotationFactor = 2;
        control.cameraPositionFactorX = 0.5f;
        control.cameraPositionFactorY = 2.2f;
    }

    private static void Curvature(Curvature curvature)
    {
        // The X factor range is symmetric at ±0.002. The Y range runs only from -0.002 up to 0.
        curvature.active = true;
        curvature.speed = 5;
        curvature.factorMinX = -0.002f;
        curvature.factorMaxX = 0.002f;
        curvature.factorMinY = -0.002f;
        curvature.factorMaxY = 0;
    }

    private static void Environment(Telretor.Application.Environment environment)
    {
        // The music source goes on a child of the Environment object.
        environment.audio.music = Make("Music", environment.transform).AddComponent<AudioSource>();
        // The scenery Node is made under the environment's parent, the scene root, so it is a
        // sibling of Environment and not its child.
        environment.parent = Make("Scenery", environment.transform.parent).AddComponent<Node>();
        environment.saturation = 0.5f;
        environment.value = 0.7f;
    }

    #endregion

    #region World

    /// <summary>
    /// The player's ball, not pooled; it starts inactive and the generator creates it at the start
    /// line.
    /// </summary>
    private static Entities.Character Character(Transform world)
    {
        // Made inactive with active = false. The ball components and tuning below are set while it
        // is asleep.
        Entities.Character character = Make("Character", world, false).AddComponent<Entities.Character>();
        // The CHARACTER tag sets it apart from bots, which go through the same Ball setup with the
        // BALL tag.
        Ball(character, "CHARACTER");
        // Speed runs from a minimum of 25 to a maximum of 55, rising by 3. The bots draw their own
        // limits from ranges around these values in Elements.
        character.minSpeed = 25;
        character.maxSpeed = 55;
        character.increaseSpeed = 3;
        character.maxFlySpeed = 20;
        character.decreaseFly = 2;

        // The fly ball is a separate inactive object beside the character, not a child. Its model
        // is 1.4 wide, against 1 for the ball.
        character.ballFly = Make("BallFly", world, false).AddComponent<Entities.BallFly>();
        Model(character.ballFly.gameObject, new Vector3(1.4f, 1.4f, 1.4f), Vector3.zero);

        // The gift bomb effect stays active under World, with a Node and a particle system.
        GameObject bomb = Make("GiftBomb", world);
        bomb.AddComponent<Node>();
        character.psGiftBomb = bomb.AddComponent<ParticleSystem>();
        return character;
    }

    /// <summary>
    /// A ball of size 1 whose pivot is its centre, so it rests on the track at y 0.5.
    /// </summary>
    private static void Ball(Entities.Ball ball, string tag)
    {
        GameObject go = ball.gameObject;
        go.tag = tag;
        Rigidbody body = go.AddComponent<Rigidbody>();
        body.mass = 5;
        // All three rotation axes are frozen, so the body only translates.
        body.constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;
        // A solid unit box centred on the pivot matches the unit model below it.
        Collider(go, Vector3.one, Vector3.zero, false);
        Model(go, Vector3.one, Vector3.zero);
        // Three separate child objects each hold one AudioSource, one per sound slot of the ball.
        ball.audio.collision = Make("Collision", go.transform).AddComponent<AudioSource>();
        ball.audio.boost = Make("Boost", go.transform).AddComponent<AudioSource>();
        ball.audio.destroy = Make("Destroy", go.transform).AddComponent<AudioSource>();
        // These boost values are shared by the character and the bots, since both pass through
        // this method.
        ball.minBoost = 10;
        ball.maxBoost = 20;
        ball.decreaseBoost = 5;
    }

    private static Controller.Elements Elements(Transform parent)
    {
        Controller.Elements elements = new Controller.Elements();

        // The bot template lives under the prefab holder. The pool made from it under Elements is
        // named "Bots", because Pool appends "s".
        Entities.Bot bot = Template<Entities.Bot>("Bot");
        Ball(bot, "BALL");
        // The vision trigger has zero depth: 1 by 1 across and 0 along z, centred on the ball.
        bot.vision = Collider(bot.gameObject, new Vector3(1, 1, 0), Vector3.zero, true);
        // Each bot speed value is a min–max pair, for example minimum speed between 20 and 28.
        bot.minSpeedMin = 20;
        bot.minSpeedMax = 28;
        bot.maxSpeedMin = 45;
        bot.maxSpeedMax = 58;
        bot.increaseSpeedMin = 1;
        bot.increaseSpeedMax = 2.5f;
        elements.bot = Pool(parent, bot);

        // With prefabs as the parent, Trampoline passes active = false to Make, so this template
        // stays inactive like the ones made by Template.
        elements.trampoline = Pool(parent, Trampoline(prefabs, "Trampoline", 0));

        Entities.Dust dust = Template<Entities.Dust>("Dust");
        dust.gameObject.AddComponent<TrailRenderer>();
        dust.speedMin = 0.05f;
        dust.speedMax = 0.2f;
        elements.dust = Pool(parent, dust);

        elements.currency = Pool(parent, Coin("Currency"));

        Entities.Decoration decoration = Template<Entities.Decoration>("Decoration");
        // Centre y 10 with height 20 puts the column's base on the ground, spanning y 0 to 20.
        Model(decoration.gameObject, new Vector3(3, 20, 3), new Vector3(0, 10, 0));
        elements.decoration = Pool(parent, decoration);

        Entities.Event e = Template<Entities.Event>("Event", "EVENT");
        // The EVENT trigger spans the 10-wide track from y 0 to 4: centre 2 plus or minus half of
        // 4.
        Collider(e.gameObject, new Vector3(10, 4, 1), new Vector3(0, 2, 0), true);
        elements.events = Pool(parent, e);

        // As with the trampoline, passing prefabs makes the mile sign template inactive.
        elements.mileSign = Pool(parent, MileSign(prefabs, "MileSign"));

        elements.plane = new Controller.Elements.Plane();
        // The ordinary track tile and the finish tile are two pools built by the same Plane
        // method.
        elements.plane.current = Pool(parent, Plane("Plane"));
        elements.plane.finish = Pool(parent, Plane("PlaneFinish"));
        Color[] chequer = elements.plane.finish.reference.GetComponent<MeshFilter>().sharedMesh.colors;
        for (int i = 0; i < chequer.Length; i += 2)
        {
            chequer[i] = Color.black;
        }

        elements.ball = new Controller.Elements.Ball();
        Entities.BallTrail trail = Template<Entities.BallTrail>("BallTrail");
        trail.gameObject.AddComponent<TrailRenderer>();
        elements.ball.trail = Pool(parent, trail);
        Entities.BallInfo info = Template<Entities.BallInfo>("BallInfo");
        info.text = Label("Text", info.transform, "");
        elements.ball.info = Pool(parent, info);
        // The two ball destroy effects and the coin and boost bursts are all plain Element pieces
        // from Piece.
        elements.ball.destroyDecoration1 = Pool(parent, Piece("BallBurst"));
        elements.ball.destroyDecoration2 = Pool(parent, Piece("BallFragment"));

        elements.coin = new Controller.Elements.Coin();
        elements.coin.elements = Pool(parent, Coin("Coin"));
        elements.coin.destroyDecoration1 = Pool(parent, Piece("CoinBurst"));

        elements.boost = new Controller.Elements.Boost();
        Entities.Boost boost = Template<Entities.Boost>("Boost", "BOOST");
        // The boost trigger is 1 high around y 0.4, but its model is only a 0.05-thick pad.
        Collider(boost.gameObject, new Vector3(2, 1, 2), new Vector3(0, 0.4f, 0), true);
        Model(boost.gameObject, new Vector3(2, 0.05f, 2), Vector3.zero);
        elements.boost.elements = Pool(parent, boost);
        elements.boost.destroyDecoration1 = Pool(parent, Piece("BoostBurst"));

        elements.figure = new Controller.Elements.Figure();
        int kind = 0;
        // kind counts the fields in the order GetFields returns them. The first five get kinds
        // 0–4, and Figure takes kind % 5, so a sixth field would be a block again.
        foreach (FieldInfo f in typeof(Controller.Elements.Figure).GetFields())
        {
            // Every public field of Controller.Elements.Figure gets a pool named after the field
            // plus "s". Generator later sorts these same pools by name prefix.
            f.SetValue(elements.figure, Pool(parent, Figure(f.Name, kind++)));
        }
        return elements;
    }

    /// <summary>
    /// A track tile: 10 wide and 5 long with its top at y 0.
    /// </summary>
    private static Entities.Plane Plane(string name)
    {
        Entities.Plane plane = Template<Entities.Plane>(name, "PLANE");
        // Centre y -0.5 with height 1 gives a solid from y -1 to 0. The track surface is y 0,
        // which is where balls of size 1 rest at y 0.5.
        Collider(plane.gameObject, new Vector3(10, 1, 5), new Vector3(0, -0.5f, 0), false);
        Model(plane.gameObject, new Vector3(10, 1, 5), new Vector3(0, -0.5f, 0));
        return plane;
    }

    private static Entities.Coin Coin(string name)
    {
        Entities.Coin coin = Template<Entities.Coin>(name, "COIN");
        // The trigger is a unit cube from y 0 to 1. The visible coin is a thinner 0.8 by 0.8 by
        // 0.1 slab at the same centre.
        Collider(coin.gameObject, Vector3.one, new Vector3(0, 0.5f, 0), true);
        Model(coin.gameObject, new Vector3(0.8f, 0.8f, 0.1f), new Vector3(0, 0.5f, 0));
        return coin;
    }

    /// <summary>
    /// Burst effects and ground splats: elements, so those left behind the camera are removed.
    /// </summary>
    private static Entities.Element Piece(string name)
    {
        Entities.Element piece = Template<Entities.Element>(name);
        Model(piece.gameObject, new Vector3(0.3f, 0.3f, 0.3f), Vector3.zero);
        return piece;
    }

    /// <summary>
    /// One of five obstacle kinds, by turns: a block, a pair of blocks, a rising Chi, a
    /// trampoline, or a mile sign beside a number post. Its pivot is on the track in the middle.
    /// </summary>
    private static Entities.Figure Figure(string name, int kind)
    {
        Entities.Figure figure = Template<Entities.Figure>(name);
        // Each figure gets space 5 and starts with an empty positions list.
        figure.space = 5;
        figure.positions = new List<Entities.Figure.Position>();
        Transform t = figure.transform;
        switch (kind % 5)
        {
            case 0:
                // Kind 0: one block 2.5 wide on the centre line, from x -1.25 to 1.25.
                Shape<Entities.Shape>(t, "Block", 0, 2.5f);
                break;
            case 1:
                // Kind 1: blocks 1.5 wide centred at x ±2.5, spanning 1.75 to 3.25 on each side.
                // That leaves the middle open from -1.75 to 1.75.
                Shape<Entities.Shape>(t, "Left", -2.5f, 1.5f);
                Shape<Entities.Shape>(t, "Right", 2.5f, 1.5f);
                break;
            case 2:
                Entities.Chi chi = Make("Chi", t).AddComponent<Entities.Chi>();
                // Kind 2: the Chi's main part is a ShapeChi 3 wide. Its Buttom is a thin 3.2 by
                // 0.1 slab lying from y 0 to 0.1.
                chi.main = Shape<Entities.ShapeChi>(chi.transform, "Main", 0, 3);
                GameObject buttom = Make("Buttom", chi.transform);
                chi.buttom = buttom.AddComponent<Node>();
                Model(buttom, new Vector3(3.2f, 0.1f, 1.2f), new Vector3(0, 0.05f, 0));
                break;
            case 3:
                // Kind 3 marks the figure as a trampoline. Here the parent is the figure, not
                // prefabs, so the trampoline is made active.
                figure.trampoline = true;
                Trampoline(t, "Trampoline", 0);
                break;
            case 4:
                MileSign(t, "MileSign");
                // Kind 4: the number is a ShapeShuzi 1 wide at x 3. Opposite it, at x -3, stands a
                // LuPai post 4 high from the ground.
                Shape<Entities.ShapeShuzi>(t, "Number", 3, 1);
                GameObject post = Make("Post", t);
                post.transform.localPosition = new Vector3(-3, 0, 0);
                post.AddComponent<Entities.LuPai>();
                Model(post, new Vector3(0.3f, 4, 0.3f), new Vector3(0, 2, 0));
                break;
        }
        return figure;
    }

    /// <summary>
    /// A SHAPE obstacle 2 high with its pivot on the ground: a solid box first (the character turns
    /// it off to fly through) and a trigger box that the bots' vision sees.
    /// </summary>
    private static T Shape<T>(Transform parent, string name, float x, float width) where T : Entities.Shape
    {
        GameObject go = Make(name, parent);
        go.tag = "SHAPE";
        // Both the tag and the layer are SHAPE. NameToLayer needs a layer of that name to exist.
        go.layer = LayerMask.NameToLayer("SHAPE");
        // Only x is given. The pivot stays on the ground, and the boxes below rise from y 0 to 2
        // around centre y 1.
        go.transform.localPosition = new Vector3(x, 0, 0);
        T shape = go.AddComponent<T>();
        Vector3 size = new Vector3(width, 2, 1);
        Vector3 center = new Vector3(0, 1, 0);
        // The same size and centre are used for both boxes, so the solid and the trigger match
        // exactly.
        Collider(go, size, center, false);
        Collider(go, size, center, true);
        Model(go, size, center);
        return shape;
    }

    private static Entities.Trampoline Trampoline(Transform parent, string name, float x)
    {
        // The object is active only when its parent is not the prefab holder. A standalone
        // template stays asleep, while a trampoline inside a figure is active.
        GameObject go = Make(name, parent, parent != prefabs);
        go.tag = "TRAMPOLINE";
        go.transform.localPosition = new Vector3(x, 0, 0);
        // Tilted -15 degrees about x, with its 3 by 0.4 by 4 box from y 0 to 0.4 before the tilt.
        go.transform.localEulerAngles = new Vector3(-15, 0, 0);
        Entities.Trampoline trampoline = go.AddComponent<Entities.Trampoline>();
        Collider(go, new Vector3(3, 0.4f, 4), new Vector3(0, 0.2f, 0), false);
        Model(go, new Vector3(3, 0.4f, 4), new Vector3(0, 0.2f, 0));
        return trampoline;
    }

    private static Entities.MileSign MileSign(Transform parent, string name)
    {
        GameObject go = Make(name, parent, parent != prefabs);
        Entities.MileSign sign = go.AddComponent<Entities.MileSign>();
        // The trigger is 0.5 deep and 3 by 3 from the ground up. The model is thinner, at 0.1.
        Collider(go, new Vector3(3, 3, 0.5f), new Vector3(0, 1.5f, 0), true);
        Model(go, new Vector3(3, 3, 0.1f), new Vector3(0, 1.5f, 0));
        return sign;
    }

    /// <summary>
    /// The spawners on the generator's object. Bots line up from z 16, 6 apart, at x ±2; the
    /// scenario blocks lay figures over the figure pools and rows of coins.
    /// </summary>
    private static Generator Generator(GameObject go)
    {
        // Every spawner is added to the generator's own object. Each one is also put in
        // components, in the order it is added.
        Generator generator = go.AddComponent<Generator>();
        // The generator's distance is 150.
        generator.distance = 150;

        generator.components = new List<Generators.Components>();
        generator.components.Add(Component<Generators.Plane>(go));

        Generators.Bot bot = Component<Generators.Bot>(go);
        bot.startPositionPadding = 16;
        bot.startBallsPadding = 6;
        bot.startBallsPosition = 2;
        generator.components.Add(bot);

        generator.components.Add(Component<Generators.Boost>(go));
        generator.components.Add(Component<Generators.CoinsGen>(go));
        generator.components.Add(Component<Generators.Decoration>(go));

        Generators.Dust dust = Component<Generators.Dust>(go);
        // One or two dust objects per step, at x 6 to 12 and y 1 to 6, with steps of 5 to 10
        // between them.
        dust.countMin = 1;
        dust.countMax = 2;
        dust.positionMinX = 6;
        dust.positionMaxX = 12;
        dust.positionMinY = 1;
        dust.positionMaxY = 6;
        dust.stepMin = 5;
        dust.stepMax = 10;
        generator.components.Add(dust);

        // Five blocks by turns: the figures, coins, the m1 figures, coins, and the m2 figures (the
        // fifth block lowers the camera).
        Generators.Scenarious scenarious = Component<Generators.Scenarious>(go);
        // The figure pools are sorted by field name. Names starting with m1 or m2 go to those
        // lists, and all the others go to figures.
        List<Pool> figures = new List<Pool>();
        List<Pool> m1 = new List<Pool>();
        List<Pool> m2 = new List<Pool>();
        foreach (FieldInfo f in typeof(Controller.Elements.Figure).GetFields())
        {
            (f.Name.StartsWith("m1") ? m1 : f.Name.StartsWith("m2") ? m2 : figures).Add((Pool)f.GetValue(controller.elements.figure));
        }
        // Each call below adds a separate scenario component to the same object. All of them point
        // back to scenarious, which holds them in this order.
        scenarious.scenarios = new List<Generators.Scenario>();
        scenarious.scenarios.Add(Figures(go, scenarious, figures));
        scenarious.scenarios.Add(Coins(go, scenarious));
        scenarious.scenarios.Add(Figures(go, scenarious, m1));
        scenarious.scenarios.Add(Coins(go, scenarious));
        scenarious.scenarios.Add(Figures(go, scenarious, m2));
        generator.components.Add(scenarious);

        return generator;
    }

    private static T Component<T>(GameObject go) where T : Generators.Components
    {
        T component = go.AddComponent<T>();
        // Each spawner is switched on as it is created.
        component.active = true;
        return component;
    }

    private static Generators.Scenario Figures(GameObject go, Generators.Scenarious scenarious, List<Pool> elements)
    {
        Generators.Scenario1 scenario = Component<Generators.Scenario1>(go);
        scenario.scenarious = scenarious;
        scenario.elements = elements;
        // Figure blocks run for 150 to 300 units of distance. The coin blocks from Coins run for
        // 50 to 100.
        scenario.distanceMin = 150;
        scenario.distanceMax = 300;
        return scenario;
    }

    private static Generators.Scenario Coins(GameObject go, Generators.Scenarious scenarious)
    {
        // Coin blocks are Scenario1A and get no elements list. Figure blocks are Scenario1 with a
        // pool list.
        Generators.Scenario1A scenario = Component<Generators.Scenario1A>(go);
        scenario.scenarious = scenarious;
        scenario.distanceMin = 50;
        scenario.distanceMax = 100;
        return scenario;
    }

    #endregion

    #region Screens

    private static Controller.Screens Screens(Transform canvas)
    {
        Controller.Screens screens = new Controller.Screens();
        // Store must run after Controller.counter exists, since it and the task screen below write
        // the counter's labels.
        screens.menu = Menu(canvas);
        screens.game = Game(canvas);
        screens.finish = Finish(canvas);
        screens.revive = Revive(canvas);
        screens.store = Store(canvas);
        screens.task = Ui<Screens.Task>("Task", canvas, false);
        // The gem label lives on the task screen but is stored as the counter's currency text.
        controller.counter.texts.currency = Label("Gems", screens.task.transform, "");
        screens.msgUi = Ui<Screens.Msg>("Msg", canvas, false);
        screens.msgUi.txtMsg = Label("Message", screens.msgUi.transform, "");
        screens.removeAdUi = Ui<Screens.RemoveAd>("RemoveAd", canvas, false);
        Caption(Label("Title", screens.removeAdUi.transform, ""), "REMOVE ADS");
        Caption(Label("Restore", screens.removeAdUi.transform, ""), "RESTORE");
        screens.promotion = Promotion(canvas);
        return screens;
    }

    private static Screens.Menu Menu(Transform canvas)
    {
        // Most screens start inactive and are turned on by the game.
        Screens.Menu menu = Ui<Screens.Menu>("Menu", canvas, false);
        Transform t = menu.transform;
        menu.background = Ui<Node>("Background", t, false);
        // Title and Buttom are made active, but they sit under Other, which starts inactive, so
        // they show only once Other does.
        menu.other = Ui<Node>("Other", t, false);
        menu.title = Ui<Node>("Title", menu.other.transform);
        menu.buttom = Ui<Node>("Buttom", menu.other.transform);
        Transform buttom = menu.buttom.transform;
        menu.buttons.btnShop = Ui<Telretor.Entities.Button>("Shop", buttom);
        menu.buttons.btnFacebook = Ui<Telretor.Entities.Button>("Facebook", buttom);
        menu.buttons.btnPraise = Ui<Telretor.Entities.Button>("Praise", buttom);
        menu.buttons.btnSound = Ui<Telretor.Entities.Button>("Sound", buttom);
        menu.spriteButtonSoundEnabled = Sprite("SoundOn");
        menu.spriteButtonSoundDisabled = Sprite("SoundOff");
        Entities.Application app = Ui<Entities.Application>("Application", menu.other.transform);
        // The cross-promotion entry under Other gets fixed id and bundle strings.
        app.id = "1000000000";
        app.bundle = "com.example.othergame";
        menu.txtNormal = Caption(Label("Normal", t, ""), "NORMAL");
        menu.txtEndless = Caption(Label("Endless", t, ""), "ENDLESS");
        menu.normalLine = Ui<Node>("NormalLine", t, false);
        // Both mode underlines get a sprite named Underline.
        menu.normalLine.ChangeSprite(Sprite("Underline"));
        menu.endlessLine = Ui<Node>("EndlessLine", t, false);
        menu.endlessLine.ChangeSprite(Sprite("Underline"));
        menu.selColor = Color.white;
        // Selected mode text is full white. Unselected text is white at half alpha.
        menu.unSelColor = new Color(1, 1, 1, 0.5f);
        Caption(Label("Start", menu.other.transform, ""), "TAP TO PLAY");
        return menu;
    }

    private static Screens.Game Game(Transform canvas)
    {
        Screens.Game game = Ui<Screens.Game>("Game", canvas, false);
        Transform t = game.transform;
        game.progress = Ui<Node>("Progress", t, false);
        game.progressBackground = Ui<Node>("Background", game.progress.transform);
        // The foreground's name ends in Fill. The state dump reports the fill amount of images
        // under such names.
        game.progressForeground = Ui<Node>("ProgressFill", game.progress.transform);
        game.progressElement = Ui<Node>("Element", game.progress.transform);
        game.componentPosition = Ui<Node>("Position", t, false);
        game.texts.positionValue = Label("Value", game.componentPosition.transform, "");
        game.texts.positionIndex = Label("Index", game.componentPosition.transform, "");
        game.tutorialFly = Ui<Node>("TutorialFly", t, false);
        game.tutorialFlyFinger = Ui<Node>("Finger", game.tutorialFly.transform);
        game.tutorialArrow = Ui<Node>("Arrow", game.tutorialFly.transform);
        game.componentFly = Ui<Node>("Fly", t, false);
        // The fly bar is a bare Image made with Make, not Ui, so it has no Node. Its name also
        // ends in Fill so it is reported.
        game.flyProgress = Make("FlyFill", game.componentFly.transform).AddComponent<Image>();
        game.texts.flyTime = Label("Time", game.componentFly.transform, "");
        game.buttons.btnFly = Ui<Telretor.Entities.Button>("FlyButton", t);
        game.texts.track = Label("Track", game.progress.transform, "", false);
        // The track label's format string is the localized value of the key "TRACK {0}".
        game.texts.track.format = I18NManager.Instance.GetValue("TRACK {0}");
        game.endless.componentEndless = Ui<Node>("Endless", t, false);
        Transform endless = game.endless.componentEndless.transform;
        // The endless labels are inactive and get captions for the distance and best titles.
        game.endless.distanceTitle = Caption(Label("DistanceTitle", endless, "", false), "DISTANCE");
        game.endless.distance = Label("Distance", endless, "", false);
        game.endless.distanceBestT = Caption(Label("BestTitle", endless, "", false), "BEST");
        game.endless.distanceBest = Label("Best", endless, "", false);
        return game;
    }

    private static Screens.Finish Finish(Transform canvas)
    {
        Screens.Finish finish = Ui<Screens.Finish>("Finish", canvas, false);
        Transform t = finish.transform;
        // The title starts with the text RESULT and also gets the RESULT caption key.
        finish.texts.title = Caption(Label("Title", t, "RESULT", false), "RESULT");
        finish.texts.status = Label("Status", t, "");
        finish.buttons.start = Ui<Telretor.Entities.Button>("Start", t, false);
        finish.buttons.restart = Ui<Telretor.Entities.Button>("Restart", t, false);

        finish.normalReward = Ui<Node>("NormalReward", t, false);
        Transform normal = finish.normalReward.transform;
        finish.texts.position = Label("Position", normal, "");
        finish.texts.lvGet = Label("Gems", normal, "");
        finish.texts.normalReward = Label("Reward", normal, "");
        finish.progressLv3 = Ui<Node>("Progress3", normal, false);
        finish.imgLv3 = Make("LevelFill", finish.progressLv3.transform).AddComponent<Image>();
        finish.progressLv4 = Ui<Node>("Progress4", normal, false);
        finish.imgLv4 = Make("LevelFill", finish.progressLv4.transform).AddComponent<Image>();
        finish.progressLv5 = Ui<Node>("Progress5", normal, false);
        finish.imgLv5 = Make("LevelFill", finish.progressLv5.transform).AddComponent<Image>();
        // The level progress shown first is the three-level bar.
        finish.norProgress = finish.imgLv3;

        finish.endlessReward = Ui<Node>("EndlessReward", t, false);
        Transform endless = finish.endlessReward.transform;
        finish.texts.maxDistance = Label("Best", endless, "");
        finish.texts.curDistance = Label("Distance", endless, "");
        finish.texts.endlessLvGet = Label("Gems", endless, "");
        finish.texts.disAward = Label("Reward", endless, "");
        // The endless reward bar is a bare Image directly under the endless panel.
        finish.endlessRewadProgress = Make("RewardFill", endless).AddComponent<Image>();
        return finish;
    }

    private static Screens.Revive Revive(Transform canvas)
    {
        Screens.Revive revive = Ui<Screens.Revive>("Revive", canvas, false);
        Transform t = revive.transform;
        // The revive screen starts inactive, but its parts are made active, so they show with it.
        revive.background = Ui<Node>("Background", t);
        revive.texts.text = Caption(Label("Text", t, ""), "CONTINUE?");
        revive.texts.reviveCost = Label("Cost", t, "");
        revive.textCountDown = Label("CountDown", t, "");
        // The countdown circle is a Button component, not a plain Node.
        revive.imgCircle = Ui<Telretor.Entities.Button>("Circle", t);
        // The video button starts hidden, while Close and Revive are active.
        revive.buttons.action = Ui<Telretor.Entities.Button>("Video", t, false);
        revive.buttons.close = Ui<Telretor.Entities.Button>("Close", t);
        Caption(Label("Text", revive.buttons.close.transform, ""), "NO THANKS");
        revive.buttons.revive = Ui<Telretor.Entities.Button>("Revive", t);
        return revive;
    }

    private static Screens.Store Store(Transform canvas)
    {
        Screens.Store store = Ui<Screens.Store>("Store", canvas, false);
        Transform t = store.transform;
        store.tabStore = Ui<Node>("TabStore", t, false);
        store.tabItem = Ui<Node>("TabItem", t, false);
        store.tabBall = Ui<Node>("TabBall", t, false);
        Caption(Label("Fly", store.tabItem.transform, ""), "FLY");
        // The flight and shield count labels live on the item tab and are stored in the counter.
        // The state dump reads them from there.
        controller.counter.texts.fly = Label("Flights", store.tabItem.transform, "");
        Caption(Label("Shield", store.tabItem.transform, ""), "SHIELD");
        controller.counter.texts.shield = Label("Shields", store.tabItem.transform, "");
        Caption(Label("Free", store.tabItem.transform, ""), "FREE");
        Caption(Label("RemoveAds", store.tabStore.transform, ""), "REMOVE ADS");
        store.scroll = Make("Scroll", store.tabBall.transform).AddComponent<ScrollRect>();
        store.background = Ui<Node>("Content", store.scroll.transform);
        // The Content node is the scroll view's content, so the skin tiles are laid out under it.
        store.scroll.content = store.background.transform;
        store.buttons.buttonStore = Ui<Telretor.Entities.Button>("ButtonStore", t);
        Caption(Label("Text", store.buttons.buttonStore.transform, ""), "STORE");
        store.buttons.buttonItem = Ui<Telretor.Entities.Button>("ButtonItem", t);
        Caption(Label("Text", store.buttons.buttonItem.transform, ""), "ITEM");
        store.buttons.buttonBall = Ui<Telretor.Entities.Button>("ButtonBall", t);
        Caption(Label("Text", store.buttons.buttonBall.transform, ""), "BALL");

        // The skin tile template has an image, hidden and selected markers and a price label. Its
        // pool sits directly under the canvas.
        Element tile = Template<Element>("Skin");
        tile.element = Ui<Node>("Image", tile.transform);
        tile.hide = Ui<Node>("Hide", tile.transform, false);
        tile.sel = Ui<Node>("Selected", tile.transform, false);
        tile.unSel = Ui<Node>("Unselected", tile.transform, false);
        tile.actions.price.element = Ui<Node>("Price", tile.transform, false);
        tile.actions.price.text = Label("Text", tile.actions.price.element.transform, "");
        store.elements = Pool(canvas, tile);

        store.references = new List<Reference>();
        // Eight skins: three free, then 200 up to 5000 gems.
        int[] prices = { 0, 0, 0, 200, 500, 1000, 2000, 5000 };
        for (int i = 0; i < prices.Length; i++)
        {
            Reference reference = new Reference();
            // Indexes start at 1000. Sprite and texture names are built from them, for example i =
            // 4 gives Index 1004, price 500, and name Skin1004.
            reference.Index = 1000 + i;
            reference.price = prices[i];
            // The first seven skins are NORMAL and the last, at 5000, is EPIC.
            reference.category = i < 7 ? Reference.Category.NORMAL : Reference.Category.EPIC;
            // Skin 0 starts selected, skins 1 and 2 are owned, and the rest are locked, regardless
            // of price.
            reference.state = i == 0 ? Reference.State.SELECTED : i < 3 ? Reference.State.NORMAL : Reference.State.LOCKED;
            reference.sprite = Sprite("Skin" + reference.Index);
            reference.body = new Texture2D();
            reference.body.name = "Skin" + reference.Index;
            store.references.Add(reference);
        }
        return store;
    }

    /// <summary>
    /// The daily reward: seven day slots paying 50 to 1000 gems, and the count-down to the next
    /// day.
    /// </summary>
    private static Screens.Promotion Promotion(Transform canvas)
    {
        Screens.Promotion promotion = Ui<Screens.Promotion>("Promotion", canvas, false);
        Transform t = promotion.transform;
        promotion.background = Ui<Node>("Background", t, false);
        Caption(Label("Title", promotion.background.transform, ""), "DAILY REWARD");
        int[] rewards = { 50, 100, 150, 200, 300, 500, 1000 };
        // Days run from 1 to 7 and index the rewards array from 0. Day 3, for example, pays 150
        // and goes into the element3 field.
        for (int i = 1; i <= rewards.Length; i++)
        {
            DisplayPromotionElement slot = Ui<DisplayPromotionElement>("Day" + i, t, false);
            slot.index = i;
            // Both texts show the day's reward amount.
            slot.text1 = Label("Text1", slot.transform, rewards[i - 1].ToString(), false);
            slot.text2 = Label("Text2", slot.transform, rewards[i - 1].ToString(), false);
            slot.decoration1 = Ui<Node>("Decoration1", slot.transform, false);
            slot.decoration1.ChangeSprite(Sprite("Today"));
            slot.decoration2 = Ui<Node>("Decoration2", slot.transform, false);
            slot.complete = Ui<Node>("Complete", slot.transform, false);
            slot.complete.ChangeSprite(Sprite("Claimed"));
            // Promotion must declare public fields element1 to element7. If a name is missing,
            // GetField returns null and SetValue throws.
            typeof(Screens.Promotion).GetField("element" + i).SetValue(promotion, slot);
        }
        DisplayPromotionCounter counter = Ui<DisplayPromotionCounter>("Counter", t);
        counter.text = Label("Time", counter.transform, "");
        // The count-down text takes three values, joined with colons.
        counter.text.format = "{0}:{1}:{2}";
        promotion.ani = Make("Animation", t).AddComponent<Animator>();
        return promotion;
    }

    private static Controller.Popups Popups(Transform canvas)
    {
        Controller.Popups popups = new Controller.Popups();

        popups.more = Ui<Popups.More>("More", canvas, false);
        Caption(Label("Title", popups.more.transform, ""), "SETTINGS");
        // The three settings toggles each get an icon and a caption from their name.
        popups.more.buttons.vibration = Toggle("Vibration", popups.more.transform);
        popups.more.buttons.sound = Toggle("Sound", popups.more.transform);
        popups.more.buttons.music = Toggle("Music", popups.more.transform);

        // Both currency popups are built by Currency. Its constraint means CurrencyPresent has to
        // derive from CurrencyPromotion.
        popups.promotion = Currency<Popups.CurrencyPromotion>("CurrencyPromotion", canvas);
        popups.present = Currency<Popups.CurrencyPresent>("CurrencyPresent", canvas);
        return popups;
    }

    private static T Currency<T>(string name, Transform canvas) where T : Popups.CurrencyPromotion
    {
        T popup = Ui<T>(name, canvas, false);
        Transform t = popup.transform;
        popup.background = Ui<Node>("Background", t, false);
        popup.currency = Ui<Node>("Currency", t, false);
        popup.decoration1 = Ui<Node>("Decoration1", t, false);
        popup.decoration2 = Ui<Node>("Decoration2", t, false);
        popup.text = Label("Value", t, "");
        // The value label shows the amount with a leading plus, so 50 reads +50.
        popup.text.format = "+{0}";
        return popup;
    }

    /// <summary>
    /// A settings button whose icon shows the setting's state.
    /// </summary>
    private static Telretor.Application.UI.Button Toggle(string name, Transform parent)
    {
        Telretor.Application.UI.Button button = Ui<Telretor.Application.UI.Button>(name, parent);
        button.icon = Ui<Node>("Icon", button.transform);
        // The caption key is the name in capitals, for example Vibration becomes VIBRATION.
        Caption(Label("Text", button.transform, ""), name.ToUpperInvariant());
        return button;
    }

    #endregion

    #region Achievement

    /// <summary>
    /// Coin achievements; the first one is current and a normal track may spawn 20 coins.
    /// </summary>
    private static void Achievement(Achievement achievement)
    {
        achievement.progress = Make("Progress", achievement.transform).AddComponent<Image>();
        achievement.achievementName = Label("Name", achievement.transform, "");
        achievement.references = new List<AchievementEntity>();
        // Each task takes an index, an action, a name in two languages, a target count and a gem
        // award. For example, the first needs 20 coins and pays 50.
        achievement.references.Add(Task(1, AchievementEntity.Action.COIN_GREATE, "收集20个金币", "Collect 20 coins", 20, 50));
        achievement.references.Add(Task(2, AchievementEntity.Action.PASS_LV_NO_COIN, "不吃金币过关", "Pass a track without coins", 1, 100));
        achievement.references.Add(Task(3, AchievementEntity.Action.COIN_EQUAL, "收集10个金币", "Collect exactly 10 coins", 10, 80));
        // The first task starts as the current one.
        achievement.curAchievement = achievement.references[0];
        achievement.lvCoinNum = 20;
    }

    private static AchievementEntity Task(int index, AchievementEntity.Action action, string name, string nameEn, int count, int award)
    {
        AchievementEntity entity = new AchievementEntity();
        entity.Index = index;
        // All three tasks are single-level tasks.
        entity.category = AchievementEntity.Category.SINGLELV;
        entity.action = action;
        entity.name = name;
        entity.nameEn = nameEn;
        entity.count = count;
        entity.award = award;
        return entity;
    }

    #endregion

    #region Objects

    private static GameObject Make(string name, Transform parent, bool active = true)
    {
        GameObject go = new GameObject(name);
        // The false argument keeps the new object's local position, rotation and scale as given,
        // relative to the parent.
        go.transform.SetParent(parent, false);
        go.SetActive(active);
        return go;
    }

    /// <summary>
    /// A UI node with an image, as the framework's sprite, colour and fade helpers expect.
    /// </summary>
    private static T Ui<T>(string name, Transform parent, bool active = true) where T : Component
    {
        GameObject go = Make(name, parent, active);
        go.AddComponent<Image>();
        return go.AddComponent<T>();
    }

    private static Telretor.Entities.Text Label(string name, Transform parent, string text, bool active = true)
    {
        GameObject go = Make(name, parent, active);
        // The UI Text is added before the framework Text, which Program's Label reads through
        // GetComponent.
        go.AddComponent<UnityEngine.UI.Text>().text = text;
        return go.AddComponent<Telretor.Entities.Text>();
    }

    /// <summary>
    /// Gives the label the text of the key in the player's language when it starts.
    /// </summary>
    private static Telretor.Entities.Text Caption(Telretor.Entities.Text label, string key)
    {
        // Only the key is set here. The shown text is filled in when the label starts, so it stays
        // as passed until the scene is activated.
        label.gameObject.AddComponent<LocalizationText>().key = key;
        return label;
    }

    /// <summary>
    /// A prefab: inactive, outside the scene, and never activated itself.
    /// </summary>
    private static T Template<T>(string name, string tag = "Untagged") where T : Component
    {
        GameObject go = Make(name, prefabs, false);
        // The default tag is Untagged. Templates that collide are given their own tag.
        go.tag = tag;
        return go.AddComponent<T>();
    }

    private static Pool Pool(Transform parent, Component reference)
    {
        // The pool object takes the template's name plus "s", so Coin becomes Coins.
        Pool pool = Make(reference.name + "s", parent).AddComponent<Pool>();
        // The pool copies the template's Node. If the template has no Node component, reference is
        // null.
        pool.reference = reference.GetComponent<Node>();
        return pool;
    }

    private static BoxCollider Collider(GameObject go, Vector3 size, Vector3 center, bool trigger)
    {
        // Each call adds another BoxCollider, so one object can hold both a solid and a trigger
        // box.
        BoxCollider collider = go.AddComponent<BoxCollider>();
        collider.size = size;
        collider.center = center;
        collider.isTrigger = trigger;
        return collider;
    }

    /// <summary>
    /// A box mesh with white vertex colours, and a renderer with the shared blank material.
    /// </summary>
    private static void Model(GameObject go, Vector3 size, Vector3 center)
    {
        Mesh mesh = new Mesh();
        mesh.name = go.name;
        // Eight corners with eight matching colours. The mesh sets no triangles.
        mesh.vertices = new Vector3[8];
        mesh.colors = new Color[8];
        for (int i = 0; i < mesh.vertices.Length; i++)
        {
            // Bits 0, 1 and 2 of i pick the minus or plus half-size side on x, y and z. For
            // example, i = 5 (binary 101) gives centre + (0.5x, -0.5y, 0.5z) of size.
            mesh.vertices[i] = new Vector3(center.x + ((i & 1) - 0.5f) * size.x, center.y + (((i >> 1) & 1) - 0.5f) * size.y, center.z + (((i >> 2) & 1) - 0.5f) * size.z);
            mesh.colors[i] = Color.white;
        }
        go.AddComponent<MeshFilter>().sharedMesh = mesh;
        // Every model shares the single material, so changing its properties changes all
        // renderers.
        go.AddComponent<MeshRenderer>().sharedMaterial = material;
    }

    private static Sprite Sprite(string name)
    {
        Sprite sprite = new Sprite();
        sprite.name = name;
        return sprite;
    }

    /// <summary>
    /// Every behaviour under the given roots, inactive ones included.
    /// </summary>
    private static List<MonoBehaviour> Behaviours(params Transform[] roots)
    {
        List<MonoBehaviour> found = new List<MonoBehaviour>();
        foreach (Transform root in roots)
        {
            // Inactive objects must be included: when this runs, the scene root and the prefab
            // holder are both inactive.
            found.AddRange(root.GetComponentsInChildren<MonoBehaviour>(true));
        }
        return found;
    }

    /// <summary>
    /// Gives every still-unset inspector field of the target what the scene would: the controller,
    /// a child object with the named component, blank art, empty lists, and serialized classes
    /// and structs filled the same way. Pools and hidden fields are left alone.
    /// </summary>
    private static void Fill(object target, GameObject owner)
    {
        // The walk goes up the class chain and stops at Node or at the first class outside the
        // game's assembly, so framework base fields are never set here. DeclaredOnly keeps each
        // field to the class that declares it.
        for (Type type = target.GetType(); type != null && type != typeof(Node) && type.Assembly == typeof(Controller).Assembly; type = type.BaseType)
        {
            foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
            {
                // Hidden fields are skipped even when they are null.
                if (field.IsDefined(typeof(HideInInspector), false))
                {
                    continue;
                }
                object value = field.GetValue(target);
                Type fieldType = field.FieldType;
                // Serializable game classes are checked before the assigned test. That way a
                // nested class or struct is filled even when it is already set, and a null one is
                // created first.
                if (!fieldType.IsEnum && fieldType.IsDefined(typeof(SerializableAttribute), false) && fieldType.Assembly == typeof(Controller).Assembly)
                {
                    if (value == null)
                    {
                        // For a struct, the value is a boxed copy. It is filled and then written
                        // back by SetValue, so the changes are kept.
                        value = Activator.CreateInstance(fieldType);
                    }
                    Fill(value, owner);
                }
                else if (value != null && !value.Equals(null))
                {
                    continue;
                }
                else if (fieldType == typeof(Controller))
                {
                    value = controller;
                }
                else if (fieldType == typeof(Pool))
                {
                    // Null pools are left unset and not given a blank one.
                    continue;
                }
                else if (typeof(Component).IsAssignableFrom(fieldType))
                {
                    // Each missing component gets its own child object named after the field,
                    // under the object being filled.
                    GameObject go = Make(field.Name, owner.transform);
                    if (fieldType == typeof(Telretor.Entities.Text))
                    {
                        // Framework text needs a UI Text, and Nodes need an Image, on the same
                        // object, as Label and Ui set up.
                        go.AddComponent<UnityEngine.UI.Text>();
                    }
                    else if (typeof(Node).IsAssignableFrom(fieldType))
                    {
                        go.AddComponent<Image>();
                    }
                    Component component = go.AddComponent(fieldType);
                    // The new component is filled at once, because it was not in the list of
                    // behaviours taken in Build.
                    Fill(component, go);
                    value = component;
                }
                else if (fieldType == typeof(Sprite))
                {
                    // Each missing sprite is a blank one named after its field.
                    value = Sprite(field.Name);
                }
                else if (fieldType == typeof(Texture) || fieldType == typeof(Texture2D))
                {
                    value = new Texture2D();
                }
                else if (fieldType == typeof(RenderTexture))
                {
                    value = new RenderTexture();
                }
                else if (fieldType == typeof(Material))
                {
                    value = material;
                }
                else if (fieldType == typeof(AudioClip))
                {
                    value = new AudioClip();
                }
                else if (fieldType.IsArray)
                {
                    // Arrays become empty, with zero elements, not null.
                    value = Array.CreateInstance(fieldType.GetElementType(), 0);
                }
                else if (fieldType.IsGenericType && fieldType.GetGenericTypeDefinition() == typeof(List<>))
                {
                    // Lists become new empty lists of their own element type.
                    value = Activator.CreateInstance(fieldType);
                }
                else
                {
                    // Any other type stays as it is, so value types and strings keep their
                    // defaults.
                    continue;
                }
                field.SetValue(target, value);
            }
        }
    }

    #endregion
}
