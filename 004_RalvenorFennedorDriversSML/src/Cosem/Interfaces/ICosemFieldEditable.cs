/*
 * Declares a COSEM field with an edit mode and an editable string beside its read-only value.
 */
namespace Ralvenor.Fennedor.Drivers.SML.Cosem.Interfaces
{
    public interface ICosemFieldEditable
    {
        void InitEditable();
        bool IsInEditMode { get; set; }
        string EditableValue { get; set; }
        Models.SMLTypes FieldType { get; }
        string Value { get; }
    }
}
