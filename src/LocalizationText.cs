/*
 * Sets this object's Text component to the localized value for key when it starts.
 */
using UnityEngine;
using UnityEngine.UI;


public class LocalizationText : MonoBehaviour
{
    public string key = " ";

    void Start()
    {
        GetComponent<Text>().text = I18NManager.Instance.GetValue(key);
    }
}
