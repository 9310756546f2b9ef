/*
 * Holds the end-of-game screens, reached through a static Assets reference set at Start. ShowWin
 * and ShowLose each disable world interaction and show the blackout with their screen. Both are
 * guarded by alreadyActivated, so only the first of them takes effect. The win form's submit sends
 * the typed address to a web endpoint in a coroutine and swaps the form for a confirmation text;
 * the back button loads the main menu.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class WinLose : MonoBehaviour 
{
    static WinLose Assets;

    public RectTransform WinScreen;
    public RectTransform LoseScreen;
    public RectTransform Blackout;

    public Text WinEmailText;

    public GameObject WinEmail;
    public GameObject WinButton;

    public GameObject confirmationText;

    /// <summary>
    /// Shared by win and lose, and never cleared in this class.
    /// </summary>
    public bool alreadyActivated;

    void Start()
    {
        Assets = this;
    }

    public static void ShowWin()
    {
        if (Assets.alreadyActivated == false)
        {
            GameInput.userInteractionEnabled = false;
            Assets.alreadyActivated = true;
            Assets.Blackout.gameObject.SetActive(true);
            Assets.WinScreen.gameObject.SetActive(true);
        }
    }

    public static void ShowLose()
    {
        if (Assets.alreadyActivated == false)
        {
            GameInput.userInteractionEnabled = false;
            Assets.alreadyActivated = true;
            Assets.Blackout.gameObject.SetActive(true);
            Assets.LoseScreen.gameObject.SetActive(true);
        }
    }

    public void BackToMainMenu()
    {
        LoadScene.LoadMainMenu();
    }

    public static void SendEmailAddress(string emailAddress)
    {
        // Starting the coroutine by name ties this call to the method name EmailEnumerator;
        // renaming the method gives no compile error here.
        Assets.StartCoroutine("EmailEnumerator", emailAddress);
    }

    public void OnSubmitEmailClicked()
    {
        // The form is hidden and the confirmation shown at once, without waiting for the request.
        SendEmailAddress(WinEmailText.text);

        WinButton.SetActive(false);
        confirmationText.SetActive(true);
        WinEmail.SetActive(false);
    }

    IEnumerator EmailEnumerator(string email)
    {
        // A null text becomes an empty string, and the address is URL-escaped before it is
        // appended as the query value; yielding the WWW waits until the request finishes.
        WWW www = new WWW("http://www.promo-host.example/housekeeping/cure/promotion/demodestroyer?email=" + Uri.EscapeDataString(email ?? string.Empty));
        yield return www;
    }
}
