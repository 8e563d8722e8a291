/*
 * Exception for GTIN check-digit insertion when the input is too short; formatting puts the
 * message at {0} and the inner exception text at {1}.
 */
using System;

namespace PriraTor
{
    public class GTINCheckDigitInsertionExceptionLengthTooSmall : GTINCheckDigitInsertionException
    {
        public GTINCheckDigitInsertionExceptionLengthTooSmall(string message, System.Exception inner = null) : base(message, inner) { }

        public override string ToFormattedString(IFormatProvider formatProvider, string formatString)
        {
            return string.Format(formatProvider, formatString, Message, InnerExceptionAsString);
        }
    }
}
