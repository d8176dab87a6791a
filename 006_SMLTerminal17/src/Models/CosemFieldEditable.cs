/*
 * Pairs a COSEM field with a hex-string editor so the field can be edited. Create copies a field's
 * settings into a new editable instance, and two event subscriptions keep the field and its editor
 * in step. When the field's value changes, the editor is set up again, told whether the type is
 * edited as hex bytes. When the editor reports a byte change, its string form is written back to
 * Value.
 */
namespace SMLTerminal17.Models
{
    using Ralvenor.Fennedor.Drivers.SML.Cosem.Models;

    using SMLTerminal17.ViewModels;

    public class CosemFieldEditable : CosemField
    {
        public static CosemFieldEditable Create(CosemField field)
        {
            // The initializer runs after the constructor has subscribed ValueChangedHandler, and
            // FieldType is assigned before Value. If setting Value raises ValueChangedEvent, the
            // editor is therefore set up with the copied value and the correct type.
            return new CosemFieldEditable
            {
                Validations = field.Validations,
                Name = field.Name,
                FieldType = field.FieldType,
                IsComplex = field.IsComplex,
                FieldSize = field.FieldSize,
                Value = field.Value,
                Validation = field.Validation,
            };
        }

        public CosemFieldEditable()
        {
            this.EditableField = new HexStringViewModel();
            // Subscribed in the constructor so every instance, including those built by Create,
            // relays edits back to Value.
            this.EditableField.OnByteValueChangedEvent += this.EditableFieldByteValueChangedHandler;
            this.ValueChangedEvent += this.ValueChangedHandler;
        }

        private void ValueChangedHandler(object sender, CosemFieldEventArgs e)
        {
            // The second argument marks the types edited as raw bytes in hex. No type is edited
            // as a number: a boolean is the text true or false.
            this.EditableField.Setup(e.NewValue,
                                     e.FieldType == SMLTypes.valByteList
                                     || e.FieldType == SMLTypes.OBIS 
                                     || e.FieldType == SMLTypes.LogicalName 
                                     || e.FieldType == SMLTypes.Seconds 
                                     || e.FieldType == SMLTypes.CosemDate 
                                     || e.FieldType == SMLTypes.CosemDateTime 
                                     || e.FieldType == SMLTypes.CosemTime 
                                     || e.FieldType == SMLTypes.CosemMeterId 
                                     || e.FieldType == SMLTypes.ServerId,
                                     false);
        }

        private void EditableFieldByteValueChangedHandler(object sender, HexStringEventArgs e)
        {
            // The editor's string form, not its bytes, becomes the field value.
            this.Value = e.StrValue;
        }

        public HexStringViewModel EditableField { get; set; }
    }
}
