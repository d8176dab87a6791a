/*
 * Bindable model for one request or response entry in the command I/O view: access type, OBIS
 * bytes, header, run id and a list of value rows. Every setter raises a change notification for
 * the bound UI. AccessString turns the access type into a localized label. The copy methods put
 * the selected rows on the clipboard, either whole through their ToString or values only. ToString
 * renders a header line followed by every row.
 */
namespace SMLTerminal17.Models
{
    using System.Linq;
    using System.Text;
    using System.Windows;

    using Caliburn.Micro;

    using SMLTerminal17.Properties;

    using Ralvenor.Fennedor.Drivers.SML.Cosem;

    public class CmdIOItem : PropertyChangedBase
    {
        #region Enumerations

        public enum IOTypes
        {
            Request, 
            Response
        }

        #endregion

        #region Fields

        private CosemAccessTypes _AccessType;

        private object _Header;

        private bool _IsSelected;

        private CmdIOItemValue _SelectedIOItemValue;

        private IOTypes _IOType;

        private byte[] _Obis;

        private ulong _RunId;

        private IObservableCollection<CmdIOItemValue> _ValueList;

        #endregion

        #region Public Properties

        public IOTypes IOType
        {
            get
            {
                return this._IOType;
            }

            set
            {
                this._IOType = value;
                this.NotifyOfPropertyChange("IOType");
            }
        }

        public CosemAccessTypes AccessType
        {
            get
            {
                return this._AccessType;
            }

            set
            {
                this._AccessType = value;
                this.NotifyOfPropertyChange("AccessType");
                // AccessString is computed from AccessType and has no setter of its own, so
                // without this notification bound labels would keep the old text.
                this.NotifyOfPropertyChange("AccessString");
            }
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

        public string AccessString
        {
            get
            {
                if (this.AccessType == CosemAccessTypes.Read)
                {
                    return Resources.CommandIOItem_AccessString_Read;
                }

                if (this.AccessType == CosemAccessTypes.Write)
                {
                    return Resources.CommandIOItem_AccessString_Write;
                }

                // Any access type other than Read and Write is shown as an action.
                return Resources.CommandIOItem_AccessString_Action;
            }
        }

        public object Header
        {
            get
            {
                return this._Header;
            }

            set
            {
                this._Header = value;
                this.NotifyOfPropertyChange("Header");
            }
        }
        public byte[] Obis
        {
            get
            {
                return this._Obis;
            }

            set
            {
                this._Obis = value;
                this.NotifyOfPropertyChange("Obis");
            }
        }

        public ulong RunId
        {
            get
            {
                return this._RunId;
            }

            set
            {
                this._RunId = value;
                this.NotifyOfPropertyChange("RunId");
            }
        }

        public IObservableCollection<CmdIOItemValue> ValueList
        {
            get
            {
                // Created lazily so the getter never returns null; a null assigned through the
                // setter is replaced by a new empty collection on the next read, without a
                // notification.
                if (this._ValueList == null)
                {
                    this._ValueList = new BindableCollection<CmdIOItemValue>();
                }

                return this._ValueList;
            }

            set
            {
                this._ValueList = value;
                this.NotifyOfPropertyChange("ValueList");
            }
        }

        public CmdIOItemValue SelectedIOItemValue
        {
            get
            {
                return this._SelectedIOItemValue;
            }

            set
            {
                this._SelectedIOItemValue = value;
                this.NotifyOfPropertyChange("SelectedIOItemValue");
            }
        }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// Rows are copied in ValueList order, not in the order they were selected.
        /// </summary>
        public void CopySelectedValue()
        {
            var sb = new StringBuilder();

            foreach (var val in this.ValueList.Where(s => s.IsSelected))
            {
                // Each row goes through CmdIOItemValue.ToString, so header rows appear in OBIS
                // form; lines end in "\n" here but in "\r\n" in the values-only copy.
                sb.AppendFormat("{0}\n", val);
            }

            // WPF clipboard calls need an STA thread, so these methods must run on the UI thread.
            Clipboard.Clear();
            Clipboard.SetText(sb.ToString());
        }

        public void CopySelectedValueValuesOnly()
        {
            var sb = new StringBuilder();

            foreach (var val in this.ValueList.Where(s => s.IsSelected))
            {
                // Only the value is copied, without name or tag; a null Value gives an empty line.
                sb.AppendFormat("{0}\r\n", val.Value);
            }

            Clipboard.Clear();
            Clipboard.SetText(sb.ToString());
        }

        public override string ToString()
        {
            var sb = new StringBuilder();

            // The header line ends in "\n" and the rows in "\r\n"; for a Read item with header X
            // and run id 5 this gives the read label, then " X 5", then a newline.
            sb.AppendFormat("{0} {1} {2}\n", this.AccessString, this.Header, this.RunId);

            foreach (var val in this.ValueList)
            {
                sb.AppendFormat("{0}\r\n", val);
            }

            return sb.ToString();
        }

        #endregion
    }
}
