/*
 * One dialog button: it displays an option's label and, when clicked, plays the click sound and
 * calls the option's callback with its key.
 */
using UnityEngine;
using TMPro;

public class MessageOption : MonoBehaviour {

    public delegate void OptionDelegate(string key);
    public TMP_Text m_Text;
    public MessageWindow.Option option { get; set; }

    public void SetText(string text) {
        m_Text.text = text;
    }

    public void OnClicked() {
        Game.instance.playClickAudio();
        Debug.Log("CLICKED " + option.text + " key "+option.key);
        option.callback(option.key);
    }
}
