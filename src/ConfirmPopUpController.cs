/*
 * Opens a yes/no question through CreateAlert, then Show sets its text and callback; either button
 * closes it and passes the answer on.
 */
using System;
using UnityEngine.UI;

/// <summary>
/// Yes/No question; the prefab's Yes and No buttons call OnYes and OnNo.
/// </summary>
public class ConfirmPopUpController : BasePopUp
{
    public static ConfirmPopUpController instance;
    public Text txtInfo;
    Action<bool> m_Answer;

    public static ConfirmPopUpController CreateAlert()
    {
        instance = Show<ConfirmPopUpController>("ConfirmPopUp");
        return instance;
    }

    public void Show(string message, Action<bool> answer)
    {
        txtInfo.text = message;
        m_Answer = answer;
    }

    public void OnYes()
    {
        Answer(true);
    }

    public void OnNo()
    {
        Answer(false);
    }

    void Answer(bool result)
    {
        Close();
        // m_Answer is set only by Show(message, answer), so that call must come before either
        // button is pressed.
        m_Answer(result);
    }
}
