/*
 * Shows a "+" label and invokes Clicked on tap; Clicked is a plain delegate property, so assigning
 * it replaces the previous handler, and a null handler does nothing.
 */
using System;
using Xamarin.Forms;

namespace Acquaint.XForms
{
    /// <summary>The round add button; tapping it calls Clicked.</summary>
    public class FloatingActionButtonView : ContentView
    {
        public EventHandler Clicked { get; set; }

        public FloatingActionButtonView()
        {
            Content = new Label { Text = "+" };
            GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => Clicked?.Invoke(this, EventArgs.Empty)) });
        }
    }
}
