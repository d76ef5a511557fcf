/*
 * Keeps one popup's title, message and button labels in static state; display starts a popup and
 * clears the old labels, so addButton calls must come after it.
 */
using System;
using System.Collections.Generic;

public static class PopupController
{
    public static string title;
    public static string message;
    public static readonly List<string> buttons = new List<string>();

    public static void display(string newTitle, string newMessage)
    {
        title = newTitle;
        message = newMessage;
        buttons.Clear();
    }

    public static void addButton(string text, Action onClick, PopupButtonColor color)
    {
        buttons.Add(text);
    }
}
