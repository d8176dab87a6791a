using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace Ralvenor.Fennedor.Drivers.SML.Cosem.Models
{
    /// <summary>
    /// Base of the command-list models. It announces property changes to bound views, links a
    /// node to its parent in the command tree and tells the tree when a node gets selected. None
    /// of its members is written to the command-list file.
    /// </summary>
    public class CosemCmdBase : INotifyPropertyChanged
    {
        private CosemCmdBase _Parent;
        private bool _IsSelected;

        #region Events

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raised with the node as sender when the node becomes selected.
        /// </summary>
        public event EventHandler SelectionChangedEvent;

        #endregion

        #region Properties

        /// <summary>
        /// The node above this one; null for a group, which is a root of the tree.
        /// </summary>
        [XmlIgnore]
        public CosemCmdBase Parent
        {
            get { return _Parent; }
            set
            {
                _Parent = value;
                NotifyOfPropertyChange("Parent");
            }
        }

        /// <summary>
        /// Selecting a node raises SelectionChangedEvent; deselecting raises only the change
        /// notification.
        /// </summary>
        [XmlIgnore]
        public bool IsSelected
        {
            get { return _IsSelected; }
            set
            {
                _IsSelected = value;
                NotifyOfPropertyChange("IsSelected");
                if (value && SelectionChangedEvent != null)
                {
                    SelectionChangedEvent(this, EventArgs.Empty);
                }
            }
        }

        #endregion

        #region Methods

        public void NotifyOfPropertyChange(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion
    }
}
