/*
 * Wraps one ScanPackLib handle, sdh, so callers can manage a vector laser table and read or change
 * single vector parameters through ordinary methods and float or int properties. Every member
 * first refuses a zero handle, then calls a ScanPackLib function that returns 0 on success and a
 * nonzero code otherwise. A nonzero code is cast to SPK_RC and thrown as a LibraryException. Each
 * property reads the whole Vector_params_type from the library on every access, and each setter
 * writes the whole record back after changing one field, so this class caches no parameter values.
 * Any failure is rethrown with the member's name put in front of the message.
 */
using System;
using ScanPackHelper;

namespace PriraTor
{
    /// <summary>
    /// The handle passed to the constructor is the only state and is never changed afterwards. An
    /// instance built with 0 throws "no scanner connected" from every member, and one built with a
    /// nonzero handle stays bound to that handle.
    /// </summary>
    public class VectorParameters
    {
        /// <summary>
        /// Handle passed to every ScanPackLib call; the value 0 is treated as no connection.
        /// </summary>
        private UInt32 sdh;
        /// <summary>
        /// Stores the handle without checking it; the zero check happens on each later call
        /// instead, so construction itself never fails.
        /// </summary>
        public VectorParameters(UInt32 sdh)
        {
            this.sdh = sdh;
        }

        /// <summary>
        /// Asks the library to empty the vector laser table behind sdh. The class keeps no copy or
        /// count of entries, so the table's contents live only in the library.
        /// </summary>
        public void ClearLaserEntries()
        {
            // The try wraps both the handle check and the library call, so even the zero-handle
            // exception is caught below and rethrown with the method name, giving
            // "ClearLaserEntries error:\nno scanner connected".
            try
            {
                // The handle check runs before any native call, so a zero handle never reaches
                // ScanPackLib.
                if (sdh == 0)
                    throw new LibraryException(String.Format("no scanner connected"));
                UInt32 val;
                SPK_RC err;
                // A return of 0 means success. Any other value becomes an SPK_RC, so the message
                // shows the enum member name, or only the number when the code has no named
                // member.
                if ((val = ScanPackLib.spk_clear_vector_laser_table(sdh)) != 0)
                {
                    err = (SPK_RC)val;
                    throw new LibraryException(String.Format("Error calling ScanPackLib.spk_get_point_parameters: {0}", err));
                }
            }
            catch (Exception ex)
            {
                // Only ex.Message is carried over. The caught exception is not attached as
                // InnerException, so its type and stack trace are not kept, and every failure
                // surfaces as a LibraryException.
                throw new LibraryException(String.Format("ClearLaserEntries error:\n{0}", ex.Message));
            }

        }

        /// <summary>
        /// Convenience overload that adds an entry whose alternate power is 0.
        /// </summary>
        public void AddLaserEntry(float velocity, float frequency, float pulse_width, float power_percent)
        {
            AddLaserEntry(velocity, frequency, pulse_width, power_percent, 0);
        }

        /// <summary>
        /// Builds one Vector_laser_entry_type from the arguments and passes it to the library to
        /// add to the vector laser table. Velocity, frequency and pulse width pass through
        /// unchanged, while the two power values arrive as percentages and are scaled before
        /// sending.
        /// </summary>
        public void AddLaserEntry(float velocity, float frequency, float pulse_width, float power_percent, float power_alt_percent)
        {
            try
            {
                if (sdh == 0)
                    throw new LibraryException(String.Format("no scanner connected"));
                SPK_RC err;
                // A new record is made on each call, so no value from an earlier entry carries
                // over into this one.
                Vector_laser_entry_type vectorParams = new Vector_laser_entry_type();
                {
                    vectorParams.Velocity = velocity;
                    vectorParams.PWMFrequency = frequency;
                    vectorParams.PWMWidth = pulse_width;
                    // The percentage is scaled by 2.55 to a 0 to 255 range: 100 gives 255, 40
                    // gives 102, and 0 gives 0. Nothing is clamped, so 120 would give 306 and a
                    // negative percentage a negative value.
                    vectorParams.Power = power_percent * 2.55f;
                    // Uses the same scaling for the alternate power; the four-argument overload
                    // leaves this at 0.
                    vectorParams.PowerAlt = power_alt_percent * 2.55f;
                }
                UInt32 val;
                // The record is passed by ref to the native call, and a nonzero return stops the
                // method with the SPK_RC name in the message.
                if ((val = ScanPackLib.spk_add_vector_laser_table_entry(sdh, ref vectorParams)) != 0)
                {
                    err = (SPK_RC)val;
                    throw new LibraryException(String.Format("Error calling ScanPackLib.spk_add_vector_laser_table_entry: {0}", err));
                }
            }
            catch (Exception ex)
            {
                // Failures from inside the try carry two prefixes: "AddLaserEntry error:", a line
                // break, then "Error calling ScanPackLib.spk_add_vector_laser_table_entry:"
                // followed by the SPK_RC name.
                throw new LibraryException(String.Format("AddLaserEntry error:\n{0}", ex.Message));
            }

        }

        /// <summary>
        /// Reads and writes the EndVelocity field of the library's vector parameters. Like every
        /// property below, it has no backing field here, and each get and each set goes to the
        /// library through sdh.
        /// </summary>
        public float EndVelocity
        {
            // Fetches the complete Vector_params_type into a fresh record and returns one field.
            // Two reads in a row make two library calls and can differ if the parameters were
            // changed in between.
            get
            {
                try
                {
                    if (sdh == 0)
                        throw new LibraryException(String.Format("no scanner connected"));
                    SPK_RC err;
                    Vector_params_type vektorParams = new Vector_params_type();
                    UInt32 val;
                    // The library fills the record through ref; if the call fails, the field is
                    // never read.
                    if ((val = ScanPackLib.spk_get_vector_parameters(sdh, ref vektorParams)) != 0)
                    {
                        err = (SPK_RC)val;
                        throw new LibraryException(String.Format("Error calling ScanPackLib.spk_get_vector_parameters: {0}", err));
                    }

                    return vektorParams.EndVelocity;
                }
                catch (Exception ex)
                {
                    // Getter failures are rethrown with the property name, so a failed read and a
                    // failed write on the same property share the same prefix.
                    throw new LibraryException(String.Format("EndVelocity error:\n{0}", ex.Message));
                }
            }
            // Read-modify-write: the current parameters are fetched first, so writing the record
            // back changes only EndVelocity. Skipping the fetch would send a freshly constructed
            // record, replacing every other parameter with whatever a new Vector_params_type
            // holds.
            set
            {
                try
                {
                    if (sdh == 0)
                        throw new LibraryException(String.Format("no scanner connected"));
                    SPK_RC err;
                    Vector_params_type vektorParams = new Vector_params_type();
                    UInt32 val;
                    // If this read fails, nothing is written and the parameters stay as they were.
                    if ((val = ScanPackLib.spk_get_vector_parameters(sdh, ref vektorParams)) != 0)
                    {
                        err = (SPK_RC)val;
                        throw new LibraryException(String.Format("Error calling ScanPackLib.spk_get_vector_parmaeters: {0}", err));
                    }
                    // Only this field is changed. The value is passed on without a range check, so
                    // any limit is left to the library.
                    vektorParams.EndVelocity = value;
                    // Writes the whole record back; the other fields carry the values just read.
                    if ((val = ScanPackLib.spk_set_vector_parameters(sdh, ref vektorParams)) != 0)
                    {
                        err = (SPK_RC)val;
                        throw new LibraryException(String.Format("Error calling ScanPackLib.spk_get_vector_parmaeters: {0}", err));
                    }
                }
                catch (Exception ex)
                {
                    throw new LibraryException(String.Format("EndVelocity error:\n{0}", ex.Message));
                }

            }
        }

        /// <summary>
        /// Follows the same pattern as EndVelocity for the MidVelocity field, with every access
        /// making its own library round trip.
        /// </summary>
        public float MidVelocity
        {
            get
            {
                try
                {
                    if (sdh == 0)
                        throw new LibraryException(String.Format("no scanner connected"));
                    SPK_RC err;
                    Vector_params_type vektorParams = new Vector_params_type();
                    UInt32 val;
                    if ((val = ScanPackLib.spk_get_vector_parameters(sdh, ref vektorParams)) != 0)
                    {
                        err = (SPK_RC)val;
                        throw new LibraryException(String.Format("Error calling ScanPackLib.spk_get_vector_parmaeters: {0}", err));
                    }
                    return vektorParams.MidVelocity;
                }
                catch (Exception ex)
                {
                    throw new LibraryException(String.Format("MidVelocity error:\n{0}", ex.Message));
                }

            }

            // Setting MidVelocity and then EndVelocity makes two separate get and set pairs. Each
            // pair reads the record again, so the earlier change is kept.
            set
            {
                try
                {
                    if (sdh == 0)
                        throw new LibraryException(String.Format("no scanner connected"));
                    SPK_RC err;
                    Vector_params_type vektorParams = new Vector_params_type();
                    UInt32 val;
                    if ((val = ScanPackLib.spk_get_vector_parameters(sdh, ref vektorParams)) != 0)
                    {
                        err = (SPK_RC)val;
                        throw new LibraryException(String.Format("Error calling ScanPackLib.spk_get_vector_parmaeters: {0}", err));
                    }
                    vektorParams.MidVelocity = value;
                    if ((val = ScanPackLib.spk_set_vector_parameters(sdh, ref vektorParams)) != 0)
                    {
                        err = (SPK_RC)val;
                        throw new LibraryException(String.Format("Error calling ScanPackLib.spk_set_vector_parmaeters: {0}", err));
                    }
                }
                catch (Exception ex)
                {
                    throw new LibraryException(String.Format("MidVelocity error:\n{0}", ex.Message));
                }

            }
        }

        /// <summary>
        /// Float property mapped onto LinkSettleTc in Vector_params_type; the value is handed over
        /// as is, with no unit conversion in this class.
        /// </summary>
        public float LinkSettleTc
        {
            get
            {
                try
                {
                    if (sdh == 0)
                        throw new LibraryException(String.Format("no scanner connected"));
                    SPK_RC err;
                    Vector_params_type vektorParams = new Vector_params_type();
                    UInt32 val;
                    if ((val = ScanPackLib.spk_get_vector_parameters(sdh, ref vektorParams)) != 0)
                    {
                        err = (SPK_RC)val;
                        throw new LibraryException(String.Format("Error calling ScanPackLib.spk_get_vector_parmaeters: {0}", err));
                    }
                    return vektorParams.LinkSettleTc;
                }
                catch (Exception ex)
                {
                    throw new LibraryException(String.Format("LinkSettleTc error:\n{0}", ex.Message));
                }

            }

            // A failure in the fetch and a failure in the write both end as "LinkSettleTc error:"
            // with the inner message. The caller can tell them apart only by the message text, not
            // by exception type.
            set
            {
                try
                {
                    if (sdh == 0)
                        throw new LibraryException(String.Format("no scanner connected"));
                    SPK_RC err;
                    Vector_params_type vektorParams = new Vector_params_type();
                    UInt32 val;
                    if ((val = ScanPackLib.spk_get_vector_parameters(sdh, ref vektorParams)) != 0)
                    {
                        err = (SPK_RC)val;
                        throw new LibraryException(String.Format("Error calling ScanPackLib.spk_get_vector_parmaeters: {0}", err));
                    }
                    vektorParams.LinkSettleTc = value;
                    if ((val = ScanPackLib.spk_set_vector_parameters(sdh, ref vektorParams)) != 0)
                    {
                        err = (SPK_RC)val;
                        throw new LibraryException(String.Format("Error calling ScanPackLib.spk_set_vector_parmaeters: {0}", err));
                    }
                }
                catch (Exception ex)
                {
                    throw new LibraryException(String.Format("LinkSettleTc error:\n{0}", ex.Message));
                }

            }
        }

        /// <summary>
        /// Exposes the LinkRate field through the same whole-record reads, with no conversion
        /// between the value given and the value stored.
        /// </summary>
        public float LinkRate
        {
            get
            {
                try
                {
                    if (sdh == 0)
                        throw new LibraryException(String.Format("no scanner connected"));
                    SPK_RC err;
                    Vector_params_type vektorParams = new Vector_params_type();
                    UInt32 val;
                    if ((val = ScanPackLib.spk_get_vector_parameters(sdh, ref vektorParams)) != 0)
                    {
                        err = (SPK_RC)val;
                        throw new LibraryException(String.Format("Error calling ScanPackLib.spk_get_vector_parmaeters: {0}", err));
                    }
                    return vektorParams.LinkRate;
                }
                catch (Exception ex)
                {
                    throw new LibraryException(String.Format("LinkRate error:\n{0}", ex.Message));
                }

            }
            // Uses the same read, change-one-field, write-back sequence as the other setters; only
            // the field assignment differs.
            set
            {
                try
                {
                    if (sdh == 0)
                        throw new LibraryException(String.Format("no scanner connected"));
                    SPK_RC err;
                    Vector_params_type vektorParams = new Vector_params_type();
                    UInt32 val;
                    if ((val = ScanPackLib.spk_get_vector_parameters(sdh, ref vektorParams)) != 0)
                    {
                        err = (SPK_RC)val;
                        throw new LibraryException(String.Format("Error calling ScanPackLib.spk_get_vector_parmaeters: {0}", err));
                    }
                    vektorParams.LinkRate = value;
                    if ((val = ScanPackLib.spk_set_vector_parameters(sdh, ref vektorParams)) != 0)
                    {
                        err = (SPK_RC)val;
                        throw new LibraryException(String.Format("Error calling ScanPackLib.spk_set_vector_parmaeters: {0}", err));
                    }
                }
                catch (Exception ex)
                {
                    throw new LibraryException(String.Format("LinkRate error:\n{0}", ex.Message));
                }

            }
        }

        /// <summary>
        /// Maps to MaxAccelRatio. This class does not compare a later get with the value written
        /// here, so what comes back is whatever the library reports.
        /// </summary>
        public float MaxAccelRatio
        {
            get
            {
                try
                {
                    if (sdh == 0)
                        throw new LibraryException(String.Format("no scanner connected"));
                    SPK_RC err;
                    Vector_params_type vektorParams = new Vector_params_type();
                    UInt32 val;
                    if ((val = ScanPackLib.spk_get_vector_parameters(sdh, ref vektorParams)) != 0)
                    {
                        err = (SPK_RC)val;
                        throw new LibraryException(String.Format("Error calling ScanPackLib.spk_get_vector_parmaeters: {0}", err));
                    }
                    // The field is returned as the library filled it in, with no scaling on the
                    // way out, unlike the power values in AddLaserEntry.
                    return vektorParams.MaxAccelRatio;
                }
                catch (Exception ex)
                {
                    throw new LibraryException(String.Format("MaxAccelRatio error:\n{0}", ex.Message));
                }

            }
            set
            {
                try
                {
                    if (sdh == 0)
                        throw new LibraryException(String.Format("no scanner connected"));
                    SPK_RC err;
                    Vector_params_type vektorParams = new Vector_params_type();
                    UInt32 val;
                    if ((val = ScanPackLib.spk_get_vector_parameters(sdh, ref vektorParams)) != 0)
                    {
                        err = (SPK_RC)val;
                        throw new LibraryException(String.Format("Error calling ScanPackLib.spk_get_vector_parmaeters: {0}", err));
                    }
                    vektorParams.MaxAccelRatio = value;
                    if ((val = ScanPackLib.spk_set_vector_parameters(sdh, ref vektorParams)) != 0)
                    {
                        err = (SPK_RC)val;
                        throw new LibraryException(String.Format("Error calling ScanPackLib.spk_set_vector_parmaeters: {0}", err));
                    }
                }
                catch (Exception ex)
                {
                    throw new LibraryException(String.Format("MaxAccelRatio error:\n{0}", ex.Message));
                }

            }
        }

        /// <summary>
        /// Gives float access to MaxRadialError, again without local caching or validation.
        /// </summary>
        public float MaxRadialError
        {
            get
            {
                try
                {
                    if (sdh == 0)
                        throw new LibraryException(String.Format("no scanner connected"));
                    SPK_RC err;
                    Vector_params_type vektorParams = new Vector_params_type();
                    UInt32 val;
                    if ((val = ScanPackLib.spk_get_vector_parameters(sdh, ref vektorParams)) != 0)
                    {
                        err = (SPK_RC)val;
                        throw new LibraryException(String.Format("Error calling ScanPackLib.spk_get_vector_parmaeters: {0}", err));
                    }
                    return vektorParams.MaxRadialError;
                }
                catch (Exception ex)
                {
                    throw new LibraryException(String.Format("MaxRadialError error:\n{0}", ex.Message));
                }

            }

            // A value of 0 is written like any other, with no special case for zero or negative
            // input.
            set
            {
                try
                {
                    if (sdh == 0)
                        throw new LibraryException(String.Format("no scanner connected"));
                    SPK_RC err;
                    Vector_params_type vektorParams = new Vector_params_type();
                    UInt32 val;
                    if ((val = ScanPackLib.spk_get_vector_parameters(sdh, ref vektorParams)) != 0)
                    {
                        err = (SPK_RC)val;
                        throw new LibraryException(String.Format("Error calling ScanPackLib.spk_get_vector_parmaeters: {0}", err));
                    }
                    vektorParams.MaxRadialError = value;
                    if ((val = ScanPackLib.spk_set_vector_parameters(sdh, ref vektorParams)) != 0)
                    {
                        err = (SPK_RC)val;
                        throw new LibraryException(String.Format("Error calling ScanPackLib.spk_set_vector_parmaeters: {0}", err));
                    }
                }
                catch (Exception ex)
                {
                    throw new LibraryException(String.Format("MaxRadialError error:\n{0}", ex.Message));
                }

            }

        }

        /// <summary>
        /// Reads and writes LaserOffAdjust in the shared parameter record. It shares that record
        /// with LaserOnAdjust and the other properties, so every setter sends all of them.
        /// </summary>
        public float LaserOffAdjust
        {
            get
            {
                try
                {
                    if (sdh == 0)
                        throw new LibraryException(String.Format("no scanner connected"));
                    SPK_RC err;
                    Vector_params_type vektorParams = new Vector_params_type();
                    UInt32 val;
                    if ((val = ScanPackLib.spk_get_vector_parameters(sdh, ref vektorParams)) != 0)
                    {
                        err = (SPK_RC)val;
                        throw new LibraryException(String.Format("Error calling ScanPackLib.spk_get_vector_parmaeters: {0}", err));
                    }
                    return vektorParams.LaserOffAdjust;
                }
                catch (Exception ex)
                {
                    throw new LibraryException(String.Format("LaserOffAdjust error:\n{0}", ex.Message));
                }

            }

            set
            {
                try
                {
                    if (sdh == 0)
                        throw new LibraryException(String.Format("no scanner connected"));
                    SPK_RC err;
                    Vector_params_type vektorParams = new Vector_params_type();
                    UInt32 val;
                    if ((val = ScanPackLib.spk_get_vector_parameters(sdh, ref vektorParams)) != 0)
                    {
                        err = (SPK_RC)val;
                        throw new LibraryException(String.Format("Error calling ScanPackLib.spk_get_vector_parmaeters: {0}", err));
                    }
                    vektorParams.LaserOffAdjust = value;
                    if ((val = ScanPackLib.spk_set_vector_parameters(sdh, ref vektorParams)) != 0)
                    {
                        err = (SPK_RC)val;
                        throw new LibraryException(String.Format("Error calling ScanPackLib.spk_set_vector_parmaeters: {0}", err));
                    }
                }
                catch (Exception ex)
                {
                    throw new LibraryException(String.Format("LaserOffAdjust error:\n{0}", ex.Message));
                }

            }

        }

        /// <summary>
        /// Counterpart property for LaserOnAdjust; setting both this and LaserOffAdjust makes two
        /// full fetch-and-write cycles.
        /// </summary>
        public float LaserOnAdjust
        {
            get
            {
                try
                {
                    if (sdh == 0)
                        throw new LibraryException(String.Format("no scanner connected"));
                    SPK_RC err;
                    Vector_params_type vektorParams = new Vector_params_type();
                    UInt32 val;
                    if ((val = ScanPackLib.spk_get_vector_parameters(sdh, ref vektorParams)) != 0)
                    {
                        err = (SPK_RC)val;
                        throw new LibraryException(String.Format("Error calling ScanPackLib.spk_get_vector_parmaeters: {0}", err));
                    }
                    return vektorParams.LaserOnAdjust;
                }
                catch (Exception ex)
                {
                    throw new LibraryException(String.Format("LaserOnAdjust error:\n{0}", ex.Message));
                }

            }

            set
            {
                try
                {
                    if (sdh == 0)
                        throw new LibraryException(String.Format("no scanner connected"));
                    SPK_RC err;
                    Vector_params_type vektorParams = new Vector_params_type();
                    UInt32 val;
                    if ((val = ScanPackLib.spk_get_vector_parameters(sdh, ref vektorParams)) != 0)
                    {
                        err = (SPK_RC)val;
                        throw new LibraryException(String.Format("Error calling ScanPackLib.spk_get_vector_parmaeters: {0}", err));
                    }
                    vektorParams.LaserOnAdjust = value;
                    if ((val = ScanPackLib.spk_set_vector_parameters(sdh, ref vektorParams)) != 0)
                    {
                        err = (SPK_RC)val;
                        throw new LibraryException(String.Format("Error calling ScanPackLib.spk_set_vector_parmaeters: {0}", err));
                    }
                }
                catch (Exception ex)
                {
                    throw new LibraryException(String.Format("LaserOnAdjust error:\n{0}", ex.Message));
                }

            }

        }

        /// <summary>
        /// Accesses VertexSettleTc through the same fetch and write-back steps as the other float
        /// properties.
        /// </summary>
        public float VertexSettleTc
        {
            get
            {
                try
                {
                    if (sdh == 0)
                        throw new LibraryException(String.Format("no scanner connected"));
                    SPK_RC err;
                    Vector_params_type vektorParams = new Vector_params_type();
                    UInt32 val;
                    if ((val = ScanPackLib.spk_get_vector_parameters(sdh, ref vektorParams)) != 0)
                    {
                        err = (SPK_RC)val;
                        throw new LibraryException(String.Format("Error calling ScanPackLib.spk_get_vector_parmaeters: {0}", err));
                    }
                    return vektorParams.VertexSettleTc;
                }
                catch (Exception ex)
                {
                    throw new LibraryException(String.Format("VertexSettleTc error:\n{0}", ex.Message));
                }

            }

            set
            {
                try
                {
                    if (sdh == 0)
                        throw new LibraryException(String.Format("no scanner connected"));
                    SPK_RC err;
                    Vector_params_type vektorParams = new Vector_params_type();
                    UInt32 val;
                    if ((val = ScanPackLib.spk_get_vector_parameters(sdh, ref vektorParams)) != 0)
                    {
                        err = (SPK_RC)val;
                        throw new LibraryException(String.Format("Error calling ScanPackLib.spk_get_vector_parmaeters: {0}", err));
                    }
                    vektorParams.VertexSettleTc = value;
                    if ((val = ScanPackLib.spk_set_vector_parameters(sdh, ref vektorParams)) != 0)
                    {
                        err = (SPK_RC)val;
                        throw new LibraryException(String.Format("Error calling ScanPackLib.spk_set_vector_parmaeters: {0}", err));
                    }
                }
                catch (Exception ex)
                {
                    throw new LibraryException(String.Format("VertexSettleTc error:\n{0}", ex.Message));
                }

            }

        }

        /// <summary>
        /// The only int property. The integer goes into the Mode field unchanged, and this class
        /// defines no named values or range for it.
        /// </summary>
        public int Mode
        {
            get
            {
                try
                {
                    if (sdh == 0)
                        throw new LibraryException(String.Format("no scanner connected"));
                    SPK_RC err;
                    Vector_params_type vektorParams = new Vector_params_type();
                    UInt32 val;
                    if ((val = ScanPackLib.spk_get_vector_parameters(sdh, ref vektorParams)) != 0)
                    {
                        err = (SPK_RC)val;
                        throw new LibraryException(String.Format("Error calling ScanPackLib.spk_get_vector_parmaeters: {0}", err));
                    }
                    return vektorParams.Mode;
                }
                catch (Exception ex)
                {
                    throw new LibraryException(String.Format("Mode error:\n{0}", ex.Message));
                }

            }
            // As with the float setters, any int is accepted, and the library's return code is the
            // only check.
            set
            {
                try
                {
                    if (sdh == 0)
                        throw new LibraryException(String.Format("no scanner connected"));
                    SPK_RC err;
                    Vector_params_type vektorParams = new Vector_params_type();
                    UInt32 val;
                    if ((val = ScanPackLib.spk_get_vector_parameters(sdh, ref vektorParams)) != 0)
                    {
                        err = (SPK_RC)val;
                        throw new LibraryException(String.Format("Error calling ScanPackLib.spk_get_vector_parmaeters: {0}", err));
                    }
                    vektorParams.Mode = value;
                    if ((val = ScanPackLib.spk_set_vector_parameters(sdh, ref vektorParams)) != 0)
                    {
                        err = (SPK_RC)val;
                        throw new LibraryException(String.Format("Error calling ScanPackLib.spk_set_vector_parmaeters: {0}", err));
                    }
                }
                catch (Exception ex)
                {
                    throw new LibraryException(String.Format("Mode error:\n{0}", ex.Message));
                }

            }

        }

    }
}
