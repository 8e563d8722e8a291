using System;

namespace PriraTor
{
    /// <summary>
    /// Thrown when the GTIN check digit of a GS1 DataMatrix cannot be inserted.
    /// </summary>
    public class GTINCheckDigitInsertionException : Exception
    {
        public GTINCheckDigitInsertionException(string message, Exception inner = null) : base(message, inner) { }

        /// <summary>
        /// Returns an empty string, never null, when there is no inner exception.
        /// </summary>
        public string InnerExceptionAsString
        {
            get { return InnerException == null ? string.Empty : InnerException.Message; }
        }

        public virtual string ToFormattedString(IFormatProvider formatProvider, string formatString)
        {
            // Message fills {0} and the inner message fills {1}. For example, "{0} ({1})" gives
            // "msg ()" when there is no inner exception.
            return string.Format(formatProvider, formatString, Message, InnerExceptionAsString);
        }
    }

    /// <summary>
    /// A GTIN character that is not a digit.
    /// </summary>
    public class GTINCheckDigitInsertionExceptionCharacterOutOfRange : GTINCheckDigitInsertionException
    {
        public string GTIN { get; private set; }
        public char Character { get; private set; }
        public int Position { get; private set; }

        /// <summary>
        /// This constructor never sets an inner exception.
        /// </summary>
        public GTINCheckDigitInsertionExceptionCharacterOutOfRange(string message, string gtin, char character, int position) : base(message)
        {
            GTIN = gtin;
            Character = character;
            Position = position;
        }
    }
}
