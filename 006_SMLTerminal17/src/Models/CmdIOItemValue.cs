/*
 * Bindable name/value row under a command I/O item. It flags itself when it is the ServerId row
 * and its value differs from the server id hex string in the application settings. Setting Name or
 * Value reruns that check. OvertakeServerIdCmd hands the current Value to the callback given at
 * construction. ToString renders header rows through the SML OBIS formatter and all other rows as
 * plain text.
 */
namespace SMLTerminal17.Models
{
    using System;

    using Caliburn.Micro;

    using Ralvenor.Fennedor.Drivers.SML.Cosem;

    public class CmdIOItemValue : PropertyChangedBase
    {
        private bool _IsSelected;

        private bool _IsHeader;

        private object _Name;

        private string _Value;

        private string _Tag;

        private bool _IsNewServerId;

        /// <summary>
        /// Set only in the constructor; OvertakeServerIdCmd calls it without a null check, so a row
        /// built with a null callback throws when that command runs.
        /// </summary>
        public Action<string> OvertakeServerId_Callback { get; }

        public CmdIOItemValue(Action<string> overtakeServerId_Callback)
        {
            this.OvertakeServerId_Callback = overtakeServerId_Callback;
        }

        public bool IsSelected
        {
            get
            {
                return this._IsSelected;
            }

            set
            {
                this._IsSelected = value;
                this.NotifyOfPropertyChange("IsSelected");
            }
        }

        public bool IsHeader
        {
            get
            {
                return this._IsHeader;
            }

            set
            {
                this._IsHeader = value;
                this.NotifyOfPropertyChange("IsHeader");
            }
        }

        public object Name
        {
            get
            {
                return this._Name;
            }

            set
            {
                this._Name = value;
                this.NotifyOfPropertyChange("Name");
                this.CheckIsNewServerId();
            }
        }

        public string Value
        {
            get
            {
                return this._Value;
            }

            set
            {
                this._Value = value;
                this.NotifyOfPropertyChange("Value");
                this.CheckIsNewServerId();
            }
        }

        public string Tag
        {
            get
            {
                return this._Tag;
            }

            set
            {
                this._Tag = value;
                this.NotifyOfPropertyChange("Tag");
            }
        }

        public bool IsNewServerId
        {
            get
            {
                return this._IsNewServerId;
            }
            set
            {
                this._IsNewServerId = value;
                this.NotifyOfPropertyChange("IsNewServerId");
            }
        }

        /// <summary>
        /// IsNewServerId changes only while the condition holds, so a row whose Name moves away
        /// from "ServerId" keeps its last flag. With the setting "0A02", a Value of "0A01" sets it
        /// true, and a later "0A02" sets it false.
        /// </summary>
        private void CheckIsNewServerId()
        {
            // While Name is unset the row is not checked; the Name setter rechecks it. The
            // check is case-sensitive and compares against the hex string in the settings.
            if (this.Value != null && Name?.ToString() == "ServerId")
            {
                IsNewServerId = this.Value != Properties.Settings.Default.ProtServerIDHex;
            }
        }

        public void OvertakeServerIdCmd()
        {
            // Passes Value as it stands, which may be null.
            this.OvertakeServerId_Callback(Value);
        }

        public override string ToString()
        {
            if (this.IsHeader)
            {
                // Header rows carry raw OBIS bytes in Name; a non-byte Name reaches ToObis as
                // null.
                return string.Format("{0} {1} {2}", Ralvenor.Fennedor.Drivers.SML.Data.Models.SMLDataBase.ToObis(this.Name as byte[]), this.Value, this.Tag);
            }
            else
            {
                // Null fields format as empty text, so a row with no tag ends in a trailing space.
                return string.Format("{0} {1} {2}", this.Name, this.Value, this.Tag);
            }
        }
    }
}
