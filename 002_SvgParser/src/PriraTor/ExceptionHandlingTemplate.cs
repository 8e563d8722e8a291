using System;

namespace PriraTor
{
    class ExceptionHandlingTemplate
    {
        private bool a_specific_error_was_detected = true;

        /// <summary>
        /// Construction always throws: the flag starts true, and the catch rewraps that
        /// LibraryException with a "functionname error:" prefix.
        /// </summary>
        public ExceptionHandlingTemplate()
        {

            try
            {
                //This is a parital template to be used in establishing try and catch blocks to be used with an exception handling structure
                if (a_specific_error_was_detected)
                    throw new LibraryException(string.Format("descriptionofthespecificerror"));

            }
            catch (Exception ex)
            {

                throw new LibraryException(string.Format("functionname error:\n{0}", ex.Message));
            }

        }
    }


}
