/*
 * Holds one displayable value: a name, its value text, a tag and a flag that adds "(obis)" after
 * the name in ToString. Each setter raises a change notification from CosemCmdBase.
 */
namespace Ralvenor.Fennedor.Drivers.SML.Cosem.Models
{
    public class CosemConsolidatedValue : CosemCmdBase
    {
        private object _Name;
        private string _Value;
        private string _Tag;
        private bool _IsObis = false;

        /// <summary>
        /// Copies the backing fields directly, so building the copy raises no change notifications.
        /// Name is an object, so the copy and the source refer to the same Name instance.
        /// </summary>
        public static CosemConsolidatedValue DeepCopy(CosemConsolidatedValue src)
        {
            CosemConsolidatedValue dst = new CosemConsolidatedValue();
            dst._Name = src.Name;
            dst._Value = src.Value; // ist alles primitiv, daher ist das hier ausreichend um eine Kopie zu erhalten
            dst._Tag = src.Tag;
            dst._IsObis = src.IsObis;

            return dst;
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
                NotifyOfPropertyChange("Name");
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
                NotifyOfPropertyChange("Value");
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
                NotifyOfPropertyChange("Tag");
            }
        }

        public bool IsObis
        {
            get
            {
                return this._IsObis;
            }
            set
            {
                this._IsObis = value;
                NotifyOfPropertyChange("IsObis");
            }
        }

        /// <summary>
        /// Example: Name "Energy", Value "12", Tag "kWh" and IsObis true give "Energy(obis) 12
        /// kWh". A null part prints as empty text.
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0} {1} {2}", IsObis ? Name + "(obis)" : Name, Value, Tag);
        }

    }
}
