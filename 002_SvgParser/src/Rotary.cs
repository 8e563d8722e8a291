/*
 * Presents the rotary configuration of the library as three properties, Enable, Radius and Width,
 * for one handle. Each getter fills a Rotary_Config_type through GetRotaryConfig and returns one
 * field. Each setter fetches the same structure, changes one field and writes it back with
 * SetRotaryConfig, so the other fields keep their fetched values. A zero handle or any non-zero
 * return code raises a LibraryException, which the surrounding catch rewraps under a RotaryConfig
 * Parameter error prefix. No value is cached between accesses, so every read or write goes to the
 * library.
 */
using System;
using static PriraTor.Coordination;

namespace PriraTor
{
    public class Rotary
    {
        /// <summary>
        /// Handle passed to both library calls; the value 0 stops each accessor before any call.
        /// </summary>
        private readonly uint sdh;
        public Rotary(uint sdh) { this.sdh = sdh; }

        /// <summary>
        /// Maps the integer Enable field of the configuration to a bool in both directions.
        /// </summary>
        public bool Enable
        {
            get
            {
                try
                {
                    uint e;
                    ScanPackHelper.SPK_RC rc;
                    ScanPackHelper.Rotary_Config_type RotaryConfig;

                    RotaryConfig = new ScanPackHelper.Rotary_Config_type();

                    if (sdh == 0) throw new LibraryException(string.Format("no scanner connected", 0));

                    e = ScanPackHelper.ScanPackLib.GetRotaryConfig(sdh, ref RotaryConfig);
                    rc = (ScanPackHelper.SPK_RC)e; if (e != 0) throw new LibraryException(string.Format("Error calling ScanPackLib.GetRotaryConfig: {0}", rc));

                    // Any non-zero stored value, not only 1, reads as true.
                    return RotaryConfig.Enable != 0;
                }
                catch (Exception ex)
                {
                    throw new LibraryException(string.Format("RotaryConfig Parameter error:\n{0}", ex.Message));
                }
            }
            set
            {
                try
                {
                    uint e;
                    ScanPackHelper.SPK_RC rc;
                    ScanPackHelper.Rotary_Config_type RotaryConfig;

                    RotaryConfig = new ScanPackHelper.Rotary_Config_type();

                    if (sdh == 0) throw new LibraryException(string.Format("no scanner connected", 0));

                        e = ScanPackHelper.ScanPackLib.GetRotaryConfig(sdh, ref RotaryConfig);
                        rc = (ScanPackHelper.SPK_RC)e; if (e != 0) throw new LibraryException(string.Format("Error calling ScanPackLib.GetRotaryConfig: {0}", rc));

                    // Writes exactly 1 or 0, so assigning true stores 1 whatever non-zero value
                    // was there before.
                    if (value == true) RotaryConfig.Enable = 1;
                    else RotaryConfig.Enable = 0;

                    // Writes back the structure fetched above, so Radius and Width keep their
                    // current values.
                    e = ScanPackHelper.ScanPackLib.SetRotaryConfig(sdh, ref RotaryConfig);
                    rc = (ScanPackHelper.SPK_RC)e; if (e != 0) throw new LibraryException(string.Format("Error calling ScanPackLib.GetRotaryConfig: {0}", rc));


                }
                catch (Exception ex)
                {
                    // The inner message carries the library return code name, and this prefix is
                    // added once more on top of it.
                    throw new LibraryException(string.Format("RotaryConfig Parameter error:\n{0}", ex.Message));
                }
            }
        }

        /// <summary>
        /// The float is passed through unchanged in both directions; no unit conversion or range
        /// check is applied.
        /// </summary>
        public float Radius
        {
            get
            {
                try
                {
                    uint e;
                    ScanPackHelper.SPK_RC rc;
                    ScanPackHelper.Rotary_Config_type RotaryConfig;

                    RotaryConfig = new ScanPackHelper.Rotary_Config_type();

                    if (sdh == 0) throw new LibraryException(string.Format("no scanner connected", 0));

                    e = ScanPackHelper.ScanPackLib.GetRotaryConfig(sdh, ref RotaryConfig);
                    rc = (ScanPackHelper.SPK_RC)e; if (e != 0) throw new LibraryException(string.Format("Error calling ScanPackLib.GetRotaryConfig: {0}", rc));

                    return RotaryConfig.Radius;
                }
                catch (Exception ex)
                {
                    throw new LibraryException(string.Format("RotaryConfig Parameter error:\n{0}", ex.Message));
                }
            }
            set
            {
                try
                {
                    uint e;
                    ScanPackHelper.SPK_RC rc;
                    ScanPackHelper.Rotary_Config_type RotaryConfig;

                    RotaryConfig = new ScanPackHelper.Rotary_Config_type();

                    if (sdh == 0) throw new LibraryException(string.Format("no scanner connected", 0));

                    e = ScanPackHelper.ScanPackLib.GetRotaryConfig(sdh, ref RotaryConfig);
                    rc = (ScanPackHelper.SPK_RC)e; if (e != 0) throw new LibraryException(string.Format("Error calling ScanPackLib.GetRotaryConfig: {0}", rc));

                    // Only Radius changes; Enable and Width come from the fetch, so setting Radius
                    // never switches the rotary on or off.
                    RotaryConfig.Radius = value;

                    e = ScanPackHelper.ScanPackLib.SetRotaryConfig(sdh, ref RotaryConfig);
                    rc = (ScanPackHelper.SPK_RC)e; if (e != 0) throw new LibraryException(string.Format("Error calling ScanPackLib.GetRotaryConfig: {0}", rc));


                }
                catch (Exception ex)
                {
                    throw new LibraryException(string.Format("RotaryConfig Parameter error:\n{0}", ex.Message));
                }

            }
        }
        /// <summary>
        /// Width follows the same read and read-modify-write pattern as Radius, on its own field.
        /// </summary>
        public float Width
        {
            get
            {
                try
                {
                    uint e;
                    ScanPackHelper.SPK_RC rc;
                    ScanPackHelper.Rotary_Config_type RotaryConfig;

                    RotaryConfig = new ScanPackHelper.Rotary_Config_type();

                    if (sdh == 0) throw new LibraryException(string.Format("no scanner connected", 0));

                    e = ScanPackHelper.ScanPackLib.GetRotaryConfig(sdh, ref RotaryConfig);
                    rc = (ScanPackHelper.SPK_RC)e; if (e != 0) throw new LibraryException(string.Format("Error calling ScanPackLib.GetRotaryConfig: {0}", rc));

                    return RotaryConfig.Width;
                }
                catch (Exception ex)
                {
                    throw new LibraryException(string.Format("RotaryConfig Parameter error:\n{0}", ex.Message));
                }
            }
            set
            {
                try
                {
                    uint e;
                    ScanPackHelper.SPK_RC rc;
                    ScanPackHelper.Rotary_Config_type RotaryConfig;

                    RotaryConfig = new ScanPackHelper.Rotary_Config_type();

                    if (sdh == 0) throw new LibraryException(string.Format("no scanner connected", 0));

                    e = ScanPackHelper.ScanPackLib.GetRotaryConfig(sdh, ref RotaryConfig);
                    rc = (ScanPackHelper.SPK_RC)e; if (e != 0) throw new LibraryException(string.Format("Error calling ScanPackLib.GetRotaryConfig: {0}", rc));

                    // Setting Width and then Radius makes two separate fetch-and-write cycles, and
                    // the second fetch sees the result of the first write.
                    RotaryConfig.Width = value;

                    e = ScanPackHelper.ScanPackLib.SetRotaryConfig(sdh, ref RotaryConfig);
                    rc = (ScanPackHelper.SPK_RC)e; if (e != 0) throw new LibraryException(string.Format("Error calling ScanPackLib.GetRotaryConfig: {0}", rc));

                }
                catch (Exception ex)
                {
                    // Failures from either the fetch or the write end up here with the same prefix
                    // used by the getter.
                    throw new LibraryException(string.Format("RotaryConfig Parameter error:\n{0}", ex.Message));
                }
            }
        }



    }
}
