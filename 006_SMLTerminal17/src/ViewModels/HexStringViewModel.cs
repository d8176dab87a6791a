/*
 * Edits a byte value as text, shown either as hex nibbles or as a string through
 * SMLStringEncoding, or checked as a signed decimal number. Setup loads a value unless the user is
 * editing. The EditText setter parses input in the current mode into ByteValue. IsHex switches the
 * display form by re-rendering the text from the bytes. Each ByteValue assignment raises
 * PropertyChanged and OnByteValueChangedEvent with the bytes, StrValue and the display mode.
 */
using System;
using System.ComponentModel.Composition;

using Caliburn.Micro;

using Ralvenor.Fennedor.Drivers.SML.Data;
using Ralvenor.Fennedor.Drivers.SML.Utilities;

using SMLTerminal17.Messages;
using SMLTerminal17.Models;

namespace SMLTerminal17.ViewModels
{
    [Export(typeof(HexStringViewModel))]
    public class HexStringViewModel : PropertyChangedBase
    {
        public event EventHandler<HexStringEventArgs> OnByteValueChangedEvent;

        #region Fields
        /// <summary>
        /// _IsHexValue decides the StrValue form and the EditText parsing branch, while _IsHex is
        /// the form the text is currently shown in.
        /// </summary>
        private bool _IsNumber;
        private bool _IsHexValue;
        private bool _IsInEditMode;

        private bool _IsHex;
        private string _EditText;
        private byte[] _ByteValue;
        #endregion Fields

        public HexStringViewModel()
        {
        }

        #region Methods
        /// <summary>
        /// Returns at once while IsInEditMode is set, so typed text is never overwritten. The hex
        /// path writes _ByteValue directly and raises no ByteValue notification or
        /// OnByteValueChangedEvent; the string path goes through the ByteValue setter and raises
        /// both.
        /// </summary>
        public void Setup(string strValue, bool isHex, bool isNumber)
        {
            if (IsInEditMode)
                return;

            IsNumber = isNumber;
            IsHexValue = isHex;
            _IsHex = isHex;
            _EditText = strValue;

            if (isHex)
            {
                try
                {
                    _ByteValue = strValue.ToByteArray();
                }
                catch
                {
                    // A parse failure keeps the previous bytes and shows "???" as the text.
                    _EditText = "???";
                }
            }
            else
            {
                ByteValue = SMLStringEncoding.GetBytes(strValue);
            }

            NotifyOfPropertyChange(nameof(EditText));
            NotifyOfPropertyChange(nameof(IsHex));
        }

        /// <summary>
        /// Loads a hex value that is not a number. With suppressEvent set the bytes are taken in hex
        /// mode, which raises no OnByteValueChangedEvent.
        /// </summary>
        public void Setup(string strValue, bool suppressEvent)
        {
            Setup(strValue, suppressEvent, false);
        }
        #endregion Methods

        #region Properties
        public bool IsNumber
        {
            get { return _IsNumber; }
            set
            {
                _IsNumber = value;
                NotifyOfPropertyChange(nameof(IsNumber));
            }
        }

        public bool IsHexValue
        {
            get { return _IsHexValue; }
            set
            {
                _IsHexValue = value;
                NotifyOfPropertyChange(nameof(IsHexValue));
            }
        }

        public bool IsInEditMode
        {
            get { return _IsInEditMode; }
            set
            {
                _IsInEditMode = value;
                NotifyOfPropertyChange(nameof(IsInEditMode));
            }
        }

        /// <summary>
        /// Setting the current value does nothing. Otherwise the text is rebuilt from the bytes,
        /// when there are any: going to hex gives ToHexNibbles, and going to string decodes with
        /// SMLStringEncoding. The change also leaves edit mode.
        /// </summary>
        public bool IsHex 
        {
            get { return _IsHex; }
            set
            {
                if (_IsHex == value)
                    return;

                // changed hex / string -> adjust text
                if (ByteValue != null && ByteValue.Length != 0)
                {
                    // was string mode -> to hex
                    if (!_IsHex)
                    {
                        _EditText = ByteValue.ToHexNibbles();
                    }
                    else // to string
                    {
                        _EditText = SMLStringEncoding.GetString(ByteValue);
                    }
                    NotifyOfPropertyChange(nameof(EditText));
                }
                _IsHex = value;
                NotifyOfPropertyChange(nameof(IsHex));
                IsInEditMode = false;
            }
        }
        /// <summary>
        /// In number mode spaces are removed first, so "-12 3" becomes "-123". The first character
        /// may be '-' or a digit and the rest must be digits, otherwise an ArgumentException is
        /// thrown. The digits are stored as encoded text bytes, not as a binary number. Input that
        /// is empty after removing spaces clears the text and leaves ByteValue unchanged.
        /// </summary>
        public string EditText
        {
            get { return _EditText; }
            set
            {
                if(IsNumber)
                {
                    string editText = value.Replace(" ", "");
                    if(!string.IsNullOrEmpty(editText))
                    {
                        if(editText[0] != '-' && !Char.IsNumber(editText[0]))
                        {
                            throw new ArgumentException("Not a number!");
                        }
                        string editSubStr = editText.Substring(1);
                        for (int i = 0; i < editSubStr.Length; i++)
                        {
                            if (!Char.IsNumber(editSubStr[i]))
                            {
                                throw new ArgumentException("Not a number!");
                            }
                        }
                        ByteValue = SMLStringEncoding.GetBytes(editText);
                    }
                    _EditText = editText;
                }
                else if (IsHexValue)
                {
                    if (IsHex)
                    {
                        // can throw exception
                        try
                        {
                            // If parsing throws, neither ByteValue nor the text changes, and the
                            // exception reaches the caller.
                            ByteValue = value.ToByteArray();
                            _EditText = value;
                        }
                        catch { throw; }
                    }
                    else
                    {
                        ByteValue = SMLStringEncoding.GetBytes(value);
                        _EditText = value;
                    }
                }
                else
                {
                    ByteValue = SMLStringEncoding.GetBytes(value);
                    _EditText = value;
                }
                NotifyOfPropertyChange(nameof(EditText));
            }
        }


        /// <summary>
        /// The form depends on IsHexValue, not on IsHex, so a hex-valued editor that is shown as a
        /// string still yields hex nibbles.
        /// </summary>
        public string StrValue
        {
            get
            {
                if( IsHexValue )
                    return ByteValue.ToHexNibbles();
                return SMLStringEncoding.GetString(ByteValue);
            }
        }
        /// <summary>
        /// StrValue is computed after the field is updated, so the event carries the new value in
        /// both forms.
        /// </summary>
        public byte[] ByteValue
        {
            get { return _ByteValue; }
            set
            {
                _ByteValue = value;
                NotifyOfPropertyChange(nameof(ByteValue));
                if (OnByteValueChangedEvent != null)
                {
                    OnByteValueChangedEvent(this, new HexStringEventArgs(value, StrValue, IsHex));
                }
            }
        }
        #endregion Properties
    }
}
