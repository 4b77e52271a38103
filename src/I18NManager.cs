using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;

/// <summary>
/// Texts in the player's language. The Chinese texts are read from Resources/strings.json, keyed by
/// the English text; any other language gets the key itself.
/// </summary>
public class I18NManager
{
    private static I18NManager instance;

    private readonly Dictionary<string, string> values;

    /// <summary>
    /// Created on first use, so it is ready before any Start reads it.
    /// </summary>
    public static I18NManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new I18NManager();
            }
            return instance;
        }
    }

    private I18NManager()
    {
        values = JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", "strings.json")));
    }

    public bool IsChinese()
    {
        switch (Application.systemLanguage)
        {
            case SystemLanguage.Chinese:
            case SystemLanguage.ChineseSimplified:
            case SystemLanguage.ChineseTraditional:
                return true;
        }
        return false;
    }

    /// <summary>
    /// A key without a Chinese text is shown as it is.
    /// </summary>
    public string GetValue(string key)
    {
        string value;
        if (IsChinese() && values.TryGetValue(key, out value))
        {
            return value;
        }
        return key;
    }
}
