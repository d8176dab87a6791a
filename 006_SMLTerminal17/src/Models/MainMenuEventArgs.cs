/*
 * Event arguments for the main menu that carry one untyped parameter, which the receiver must
 * cast.
 */
namespace SMLTerminal17.Models
{
    using System;

    public class MainMenuEventArgs : EventArgs
    {
        public MainMenuEventArgs()
        {
        }

        public object Parameter { get; set; }
    }
}
