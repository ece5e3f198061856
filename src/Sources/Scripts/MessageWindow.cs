/*
 * A single modal dialog showing optional text above option buttons cloned from a template through
 * a pool; Show reuses buttons by index, and a click blocker is active while the dialog is open.
 * When exactly one option is shown, Space or Return triggers it as if clicked.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Collections.Generic;

public class MessageWindow : MonoBehaviour {

    public MessageOption m_OptionTemplate;
    public TMP_Text m_Text;
    public TMP_Text m_Tooltip;
    public GameObject m_ClickBlocker;

    private PoolGameObjects<MessageOption> m_Options;
    private MessageOption m_ConfirmOption;

    private void Awake() {
        m_Options = new PoolGameObjects<MessageOption>(m_OptionTemplate);
    }

    public void Show(string text, List<Option> options) {

        gameObject.SetActive(true);
        m_ClickBlocker.SetActive(true);

        // Null or empty text hides the text object, as in the door menu.
        m_Text.gameObject.SetActive(!string.IsNullOrEmpty(text));
        m_Text.text = text;

        MessageOption option=null;
        for (int i = 0; i < options.Count; i++) {
            option = m_Options.getItem(i);

            option.gameObject.SetActive(true);
            option.option = options[i];
            option.SetText(options[i].text);
        }

        // Deactivates buttons left over from a longer earlier menu: after five options, showing
        // two hides buttons 2 to 4.
        m_Options.hideAll(options.Count);

        LayoutRebuilder.ForceRebuildLayoutImmediate(GetComponent<RectTransform>());

        m_ConfirmOption = null;
        if (options.Count == 1)
            m_ConfirmOption = option;
    }

    private void Update() {

        if (m_ConfirmOption != null) {
            if (Input.GetKeyDown(KeyCode.Space) || Input.GetKeyDown(KeyCode.Return))
                m_ConfirmOption.OnClicked();
        }
    }

    /// <summary>
    /// Game polls this to hold back phase changes and reminders while a message is open.
    /// </summary>
    public bool isVisible { get { return gameObject.activeSelf; } }

    public void Hide() {
        gameObject.SetActive(false);
        m_ClickBlocker.SetActive(false);
    }

    public class Option {
        public string text;
        public string key;
        public MessageOption.OptionDelegate callback;

        public Option(string text, MessageOption.OptionDelegate callback, string key = null) {
            this.text = text;
            this.callback = callback;
            this.key = key;
        }
    }
}
