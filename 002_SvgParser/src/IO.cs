/*
 * Exposes port B of one library handle as a single unsigned integer property. It reads with
 * spk_get_port_b and writes with spk_write_port_b, both with 0 as the second argument.
 */
using System;

namespace PriraTor
{
    public class PortB
    {
        /// <summary>
        /// Handle for both calls; the value 0 is rejected before the library is reached.
        /// </summary>
        private readonly uint sdh;
        public PortB(uint sdh) { this.sdh = sdh; }

        public uint Value
        {
            get
            {
                try
                {
                    uint e;
                    ScanPackHelper.SPK_RC rc;
                    uint PortBValue = 0;

                    if (sdh == 0) throw new LibraryException(string.Format("no scanner connected", 0));
                    // The result is filled by reference into a local that starts at 0.
                    e = ScanPackHelper.ScanPackLib.spk_get_port_b(sdh, 0, ref PortBValue);
                    rc = (ScanPackHelper.SPK_RC)e; if (e != 0) throw new LibraryException(string.Format("Error calling ScanPackLib.spk_get_port_a: {0}", rc));
                    return PortBValue;
                }
                catch (Exception ex)
                {
                    throw new LibraryException(string.Format("PortBGet error:\n{0}", ex.Message));
                }
            }
            set
            {
                try
                {
                    uint e;
                    ScanPackHelper.SPK_RC rc;

                    if (sdh == 0) throw new LibraryException(string.Format("no scanner connected", 0));

                    // The value is written straight through without reading the port first, so the
                    // whole word is replaced.
                    e = ScanPackHelper.ScanPackLib.spk_write_port_b(sdh, 0,value);
                    rc = (ScanPackHelper.SPK_RC)e; if (e != 0) throw new LibraryException(string.Format("Error calling ScanPackLib.spk_get_port_a: {0}", rc));

                }
                catch (Exception ex)
                {
                    throw new LibraryException(string.Format("PortB Set error:\n{0}", ex.Message));
                }
            }
        }
    }
}
