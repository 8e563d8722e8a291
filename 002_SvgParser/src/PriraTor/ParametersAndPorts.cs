/*
 * Wraps a native scanning library's parameter blocks and I/O ports as C# properties and methods,
 * with one class each for point, wobble and raster parameters and for ports A, C and F. Each class
 * keeps the uint sdh given to its constructor and passes it as the first argument to every
 * ScanPackLib call; a value of 0 makes each member throw before any library call is made. Getters
 * query the library on every access and cache nothing. Setters read the whole parameter block,
 * change one field and write the block back, so setting two properties costs two full read-write
 * round trips. Every failure, whether a nonzero return code or a nested exception, is rethrown as
 * a LibraryException whose message is prefixed with the member's name.
 */
using System;
using ScanPackHelper;

namespace PriraTor
{
    /// <summary>
    /// Gives property access to the point parameter block and methods that build the pulse table;
    /// nothing is stored but sdh, so each read reflects what the library reports at that moment.
    /// </summary>
    public class PointParameters
    {
        /// <summary>
        /// Assigned only in the constructor and never changed afterwards; every member treats 0 as
        /// "no scanner connected".
        /// </summary>
        private uint sdh;

        /// <summary>
        /// The value is not checked here, so an instance built with 0 is created without error and
        /// fails only when a member is used.
        /// </summary>
        public PointParameters(uint sdh)
        {
            this.sdh = sdh;
        }

        /// <summary>
        /// Clears the pulse table through spk_clear_pulse_table; together with AddLaserEntry, this
        /// is the only way this class touches that table.
        /// </summary>
        public void ClearLaserEntries()
        {
            try
            {
                // The check sits inside the try, so its own exception is caught and rewrapped
                // below, giving a message such as "ClearLaserEntries error:\nno scanner
                // connected".
                if (sdh == 0)
                    throw new LibraryException($"no scanner connected");

                uint rc = ScanPackLib.spk_clear_pulse_table(sdh);

                // The cast is used only to print the code's name in the message; the success test
                // below uses the raw rc, where 0 means success.
                SPK_RC retCode = (SPK_RC)rc;

                if (rc != 0)
                    throw new LibraryException($"Error calling ScanPackLib.spk_get_point_parameters: {retCode}");
            }
            catch (Exception e)
            {
                // This rewraps every exception, including the LibraryException thrown inside the
                // try; only the message text is carried over, and the caught exception is not
                // attached as an inner exception.
                throw new LibraryException($"ClearLaserEntries error:\n{e.Message}");
            }
        }
        
        /// <summary>
        /// Passes 0 as the alternate power percent, so PowerAlt in the entry becomes 0 * 2.55 = 0.
        /// </summary>
        public void AddLaserEntry(float dwell, float width, float power_percent, int count)
        {
            AddLaserEntry(dwell, width, power_percent, count, 0);
        }

        /// <summary>
        /// Builds one pulse table entry from the caller's values and hands it to
        /// spk_add_pulse_table_entry. Dwell, width and count are passed through unchanged; only the
        /// two power values are scaled.
        /// </summary>
        public void AddLaserEntry(float dwell, float width, float power_percent, int count, float power_alt_percent)
        {
            try
            {
                if (sdh == 0)
                    throw new LibraryException($"no scanner connected");

                Pulse_laser_entry_type entry = new Pulse_laser_entry_type();

                entry.Dwell = dwell;
                entry.Width = width;
                // Scales a percentage to a 0–255 range: 100 gives 255 and 50 gives 127.5. The
                // result stays a float, and there is no rounding or clamping, so 120 gives 306.
                entry.Power = power_percent * 2.55f;
                entry.Count = count;
                // Uses the same percent scaling as Power; with the four-argument overload, this
                // field is 0.
                entry.PowerAlt = power_alt_percent * 2.55f;

                // The entry is passed by ref as the library signature requires; a return of 0 is
                // success, and any other code is thrown below with its SPK_RC name.
                uint rc = ScanPackLib.spk_add_pulse_table_entry(sdh, ref entry);

                SPK_RC retCode = (SPK_RC)rc;

                if (rc != 0)
                    throw new LibraryException($"Error calling ScanPackLib.spk_get_point_parameters: {retCode}");
            }
            catch (Exception e)
            {
                throw new LibraryException($"AddLaserEntry error:\n{e.Message}");
            }
        }

        /// <summary>
        /// Each get calls spk_get_point_parameters and returns one field of the block it fills, so
        /// two reads in a row make two library calls.
        /// </summary>
        public float LaserOnAdj
        {
            get 
            { 
                try
                {
                    if (sdh == 0)
                        throw new LibraryException($"no scanner connected");
                    
                    // A new block serves as the buffer that the library call fills by ref.
                    Point_params_type point_params = new Point_params_type();

                    uint rc = ScanPackLib.spk_get_point_parameters(sdh, ref point_params);

                    SPK_RC retCode = (SPK_RC)rc;

                    if (rc != 0)
                        throw new LibraryException($"Error calling ScanPackLib.spk_get_point_parmaeters: {retCode}");

                    return point_params.LaserOnAdj;
                }
                catch (Exception e)
                {
                    throw new LibraryException($"LaserOnAdj error:\n{e.Message}");
                }
            }
            // Read-modify-write: the current block is read first, so that writing it back does not
            // send a freshly constructed block's default values for every other point parameter
            // along with this one.
            set 
            {
                try
                {
                    if (sdh == 0)
                        throw new LibraryException($"no scanner connected");

                    Point_params_type point_params = new Point_params_type();

                    {
                        uint rc = ScanPackLib.spk_get_point_parameters(sdh, ref point_params);

                        SPK_RC retCode = (SPK_RC)rc;

                        if (rc != 0)
                            throw new LibraryException($"Error calling ScanPackLib.spk_get_point_parmaeters: {retCode}");
                    }

                    // Only this field changes; every other field keeps the value just read from
                    // the library.
                    point_params.LaserOnAdj = value;

                    {
                        // The write happens only if the read succeeded, because a failed read
                        // throws first and nothing is sent to the library.
                        uint rc = ScanPackLib.spk_set_point_parameters(sdh, ref point_params);

                        SPK_RC retCode = (SPK_RC)rc;

                        if (rc != 0)
                            throw new LibraryException($"Error calling ScanPackLib.spk_set_point_parmaeters: {retCode}");
                    }
                }
                catch (Exception e)
                {
                    throw new LibraryException($"LaserOnAdj error:\n{e.Message}");
                }
            }
        }

        /// <summary>
        /// Integer point mode, read fresh from the library on each access like the float properties
        /// of this class.
        /// </summary>
        public int Mode
        {
            get
            {
                try
                {
                    if (sdh == 0)
                        throw new LibraryException($"no scanner connected");

                    Point_params_type point_params = new Point_params_type();

                    uint rc = ScanPackLib.spk_get_point_parameters(sdh, ref point_params);

                    SPK_RC retCode = (SPK_RC)rc;

                    if (rc != 0)
                        throw new LibraryException($"Error calling ScanPackLib.spk_get_point_parameters: {retCode}");

                    return point_params.Mode;
                }
                catch (Exception e)
                {
                    throw new LibraryException($"Mode error:\n{e.Message}");
                }
            }
            // Same read-modify-write as LaserOnAdj; the value is written unchecked, and any range
            // limit shows up only as a nonzero rc from spk_set_point_parameters.
            set
            {
                try
                {
                    if (sdh == 0)
                        throw new LibraryException($"no scanner connected");

                    Point_params_type point_params = new Point_params_type();

                    {
                        uint rc = ScanPackLib.spk_get_point_parameters(sdh, ref point_params);

                        SPK_RC retCode = (SPK_RC)rc;

                        if (rc != 0)
                            throw new LibraryException($"Error calling ScanPackLib.spk_get_point_parmaeters: {retCode}");
                    }

                    point_params.Mode = value;

                    {
                        uint rc = ScanPackLib.spk_set_point_parameters(sdh, ref point_params);

                        SPK_RC retCode = (SPK_RC)rc;

                        if (rc != 0)
                            throw new LibraryException($"Error calling ScanPackLib.spk_set_point_parmaeters: {retCode}");
                    }
                }
                catch (Exception e)
                {
                    throw new LibraryException($"Mode error:\n{e.Message}");
                }
            }
        }

        /// <summary>
        /// Velocity is passed to and from the library as a float without conversion, unlike the
        /// power values in AddLaserEntry, which are scaled.
        /// </summary>
        public float Velocity
        {
            get
            {
                try
                {
                    if (sdh == 0)
                        throw new LibraryException($"no scanner connected");

                    Point_params_type point_params = new Point_params_type();

                    uint rc = ScanPackLib.spk_get_point_parameters(sdh, ref point_params);

                    SPK_RC retCode = (SPK_RC)rc;

                    if (rc != 0)
                        throw new LibraryException($"Error calling ScanPackLib.spk_get_point_parameters: {retCode}");

                    return point_params.Velocity;
                }
                catch (Exception e)
                {
                    throw new LibraryException($"Velocity error:\n{e.Message}");
                }
            }
            // The setter reads the full point block, replaces Velocity and writes the block back,
            // so the other point fields are sent back with the values just read.
            set
            {
                try
                {
                    if (sdh == 0)
                        throw new LibraryException($"no scanner connected");

                    Point_params_type point_params = new Point_params_type();

                    {
                        uint rc = ScanPackLib.spk_get_point_parameters(sdh, ref point_params);

                        SPK_RC retCode = (SPK_RC)rc;

                        if (rc != 0)
                            throw new LibraryException($"Error calling ScanPackLib.spk_get_point_parmaeters: {retCode}");
                    }

                    point_params.Velocity = value;

                    {
                        uint rc = ScanPackLib.spk_set_point_parameters(sdh, ref point_params);

                        SPK_RC retCode = (SPK_RC)rc;

                        if (rc != 0)
                            throw new LibraryException($"Error calling ScanPackLib.spk_set_point_parmaeters: {retCode}");
                    }
                }
                catch (Exception e)
                {
                    throw new LibraryException($"Velocity error:\n{e.Message}");
                }
            }
        }
        
        /// <summary>
        /// This reads the point block's LinkRate; RasterParameters has a LinkRate of its own, which
        /// is stored in the raster block and is independent of this one.
        /// </summary>
        public float LinkRate
        {
            get
            {
                try
                {
                    if (sdh == 0)
                        throw new LibraryException($"no scanner connected");

                    Point_params_type point_params = new Point_params_type();

                    uint rc = ScanPackLib.spk_get_point_parameters(sdh, ref point_params);

                    SPK_RC retCode = (SPK_RC)rc;

                    if (rc != 0)
                        throw new LibraryException($"Error calling ScanPackLib.spk_get_point_parameters: {retCode}");

                    return point_params.LinkRate;
                }
                catch (Exception e)
                {
                    throw new LibraryException($"LinkRate error:\n{e.Message}");
                }
            }
            // The given float is stored in the block unchanged and sent with
            // spk_set_point_parameters after a fresh read.
            set
            {
                try
                {
                    if (sdh == 0)
                        throw new LibraryException($"no scanner connected");

                    Point_params_type point_params = new Point_params_type();

                    {
                        uint rc = ScanPackLib.spk_get_point_parameters(sdh, ref point_params);

                        SPK_RC retCode = (SPK_RC)rc;

                        if (rc != 0)
                            throw new LibraryException($"Error calling ScanPackLib.spk_get_point_parmaeters: {retCode}");
                    }

                    point_params.LinkRate = value;

                    {
                        uint rc = ScanPackLib.spk_set_point_parameters(sdh, ref point_params);

                        SPK_RC retCode = (SPK_RC)rc;

                        if (rc != 0)
                            throw new LibraryException($"Error calling ScanPackLib.spk_set_point_parmaeters: {retCode}");
                    }
                }
                catch (Exception e)
                {
                    throw new LibraryException($"LinkRate error:\n{e.Message}");
                }
            }
        }

        /// <summary>
        /// Getter and setter follow the same pattern as the other point properties, differing only
        /// in the field used.
        /// </summary>
        public float LinkError
        {
            get
            {
                try
                {
                    // This message begins with "Error, ", so a failure here surfaces as "LinkError
                    // error:\nError, no scanner connected".
                    if (sdh == 0)
                        throw new LibraryException($"Error, no scanner connected");

                    Point_params_type point_params = new Point_params_type();

                    uint rc = ScanPackLib.spk_get_point_parameters(sdh, ref point_params);

                    SPK_RC retCode = (SPK_RC)rc;

                    if (rc != 0)
                        throw new LibraryException($"Error calling ScanPackLib.spk_get_point_parameters: {retCode}");

                    return point_params.LinkError;
                }
                catch (Exception e)
                {
                    throw new LibraryException($"LinkError error:\n{e.Message}");
                }
            }
            // A failure in the read step or in the write step is reported as "LinkError error:"
            // followed by the inner message.
            set
            {
                try
                {
                    if (sdh == 0)
                        throw new LibraryException($"no scanner connected");

                    Point_params_type point_params = new Point_params_type();

                    {
                        uint rc = ScanPackLib.spk_get_point_parameters(sdh, ref point_params);

                        SPK_RC retCode = (SPK_RC)rc;

                        if (rc != 0)
                            throw new LibraryException($"Error calling ScanPackLib.spk_get_point_parmaeters: {retCode}");
                    }

                    point_params.LinkError = value;

                    {
                        uint rc = ScanPackLib.spk_set_point_parameters(sdh, ref point_params);

                        SPK_RC retCode = (SPK_RC)rc;

                        if (rc != 0)
                            throw new LibraryException($"Error calling ScanPackLib.spk_set_point_parmaeters: {retCode}");
                    }
                }
                catch (Exception e)
                {
                    throw new LibraryException($"LinkError error:\n{e.Message}");
                }
            }
        }

        /// <summary>
        /// Last of the point block properties; it reads and writes the LinkSettleTc field with the
        /// same get-then-set sequence.
        /// </summary>
        public float LinkSettleTc
        {
            get
            {
                try
                {
                    if (sdh == 0)
                        throw new LibraryException($"no scanner connected");

                    Point_params_type point_params = new Point_params_type();

                    uint rc = ScanPackLib.spk_get_point_parameters(sdh, ref point_params);

                    SPK_RC retCode = (SPK_RC)rc;

                    if (rc != 0)
                        throw new LibraryException($"Error calling ScanPackLib.spk_get_point_parameters: {retCode}");

                    return point_params.LinkSettleTc;
                }
                catch (Exception e)
                {
                    throw new LibraryException($"LinkSettleTc error:\n{e.Message}");
                }
            }
            // As with the other setters, an sdh of 0 throws before either library call, so nothing
            // is written.
            set
            {
                try
                {
                    if (sdh == 0)
                        throw new LibraryException($"no scanner connected");

                    Point_params_type point_params = new Point_params_type();

                    {
                        uint rc = ScanPackLib.spk_get_point_parameters(sdh, ref point_params);

                        SPK_RC retCode = (SPK_RC)rc;

                        if (rc != 0)
                            throw new LibraryException($"Error calling ScanPackLib.spk_get_point_parmaeters: {retCode}");
                    }

                    point_params.LinkSettleTc = value;

                    {
                        uint rc = ScanPackLib.spk_set_point_parameters(sdh, ref point_params);

                        SPK_RC retCode = (SPK_RC)rc;

                        if (rc != 0)
                            throw new LibraryException($"Error calling ScanPackLib.spk_set_point_parmaeters: {retCode}");
                    }
                }
                catch (Exception e)
                {
                    throw new LibraryException($"LinkSettleTc error:\n{e.Message}");
                }
            }
        }

    }

    /// <summary>
    /// Gives the same per-field access to the wobble parameter block, but the library calls are
    /// factored into GetWobbleParameters and SetWobbleParameters, and each property body only picks
    /// or replaces one field.
    /// </summary>
    public class WobbleParameters
    {
        private uint sdh;

        /// <summary>
        /// Like the other classes here, it stores sdh without checking it; the zero check happens
        /// in GetWobbleParameters.
        /// </summary>
        public WobbleParameters(uint sdh)
        {
            this.sdh = sdh;
        }

        /// <summary>
        /// Errors carry two prefixes, for example "get Type error:\nGetWobbleParameters error:\nno
        /// scanner connected".
        /// </summary>
        public int Type
        {
            get
            {
                try
                {
                    return GetWobbleParameters(sdh).Type;
                }
                catch (Exception e)
                {
                    throw new LibraryException($"get Type error:\n{e.Message}");
                }
            }
            // The set reads the block through GetWobbleParameters, which also performs the zero
            // check, then changes Type and writes the whole block back.
            set
            {
                try
                {
                    Wobble_params_type wobbleParameters = GetWobbleParameters(sdh);

                    wobbleParameters.Type = value;

                    SetWobbleParameters(sdh, wobbleParameters);
                }
                catch (Exception e)
                {
                    throw new LibraryException($"set Type error:\n{e.Message}");
                }
            }
        }

        /// <summary>
        /// Each get is a separate call to spk_get_wobble_parameters; the value is not cached.
        /// </summary>
        public float Frequency
        {
            get
            {
                try
                {
                    return GetWobbleParameters(sdh).Frequency;
                }
                catch (Exception e)
                {
                    throw new LibraryException($"get Frequency error:\n{e.Message}");
                }
            }
            // Read-modify-write, so Type, Amplitude and the other wobble fields are written back
            // with their current values.
            set
            {
                try
                {
                    Wobble_params_type wobbleParameters = GetWobbleParameters(sdh);

                    wobbleParameters.Frequency = value;

                    SetWobbleParameters(sdh, wobbleParameters);
                }
                catch (Exception e)
                {
                    throw new LibraryException($"set Frequency error:\n{e.Message}");
                }
            }
        }

        /// <summary>
        /// Amplitude is returned as the float stored in the block, without scaling.
        /// </summary>
        public float Amplitude
        {
            get
            {
                try
                {
                    return GetWobbleParameters(sdh).Amplitude;
                }
                catch (Exception e)
                {
                    throw new LibraryException($"get Amplitude error:\n{e.Message}");
                }
            }
            // A failed read in GetWobbleParameters throws before SetWobbleParameters is reached,
            // so a partial write cannot happen from here.
            set
            {
                try
                {
                    Wobble_params_type wobbleParameters = GetWobbleParameters(sdh);

                    wobbleParameters.Amplitude = value;

                    SetWobbleParameters(sdh, wobbleParameters);
                }
                catch (Exception e)
                {
                    throw new LibraryException($"set Amplitude error:\n{e.Message}");
                }
            }
        }

        /// <summary>
        /// TimeDelay follows the same pick-one-field pattern as the other wobble getters.
        /// </summary>
        public float TimeDelay
        {
            get
            {
                try
                {
                    return GetWobbleParameters(sdh).TimeDelay;
                }
                catch (Exception e)
                {
                    throw new LibraryException($"get TimeDelay error:\n{e.Message}");
                }
            }
            // Setting TimeDelay also sends every other wobble field, exactly as it was just read.
            set
            {
                try
                {
                    Wobble_params_type wobbleParameters = GetWobbleParameters(sdh);

                    wobbleParameters.TimeDelay = value;

                    SetWobbleParameters(sdh, wobbleParameters);
                }
                catch (Exception e)
                {
                    throw new LibraryException($"set TimeDelay error:\n{e.Message}");
                }
            }
        }

        /// <summary>
        /// LaserOffsetAdj is read from a freshly fetched wobble block.
        /// </summary>
        public float LaserOffsetAdj
        {
            get
            {
                try
                {
                    return GetWobbleParameters(sdh).LaserOffsetAdj;
                }
                catch (Exception e)
                {
                    throw new LibraryException($"get LaserOffsetAdj error:\n{e.Message}");
                }
            }
            // The set's message prefix is "set LaserOffsetAdj error:", so the caller can tell a
            // failed set from a failed get.
            set
            {
                try
                {
                    Wobble_params_type wobbleParameters = GetWobbleParameters(sdh);

                    wobbleParameters.LaserOffsetAdj = value;

                    SetWobbleParameters(sdh, wobbleParameters);
                }
                catch (Exception e)
                {
                    throw new LibraryException($"set LaserOffsetAdj error:\n{e.Message}");
                }
            }
        }

        /// <summary>
        /// LaserForwardAdj is returned unchanged from the block.
        /// </summary>
        public float LaserForwardAdj
        {
            get
            {
                try
                {
                    return GetWobbleParameters(sdh).LaserForwardAdj;
                }
                catch (Exception e)
                {
                    throw new LibraryException($"get LaserForwardAdj error:\n{e.Message}");
                }
            }
            // The same get, change and set sequence is used as for the other wobble properties.
            set
            {
                try
                {
                    Wobble_params_type wobbleParameters = GetWobbleParameters(sdh);

                    wobbleParameters.LaserForwardAdj = value;

                    SetWobbleParameters(sdh, wobbleParameters);
                }
                catch (Exception e)
                {
                    throw new LibraryException($"set LaserForwardAdj error:\n{e.Message}");
                }
            }
        }

        /// <summary>
        /// Last wobble property; it reads the LaserEdgeAdj field from the block.
        /// </summary>
        public float LaserEdgeAdj
        {
            get
            {
                try
                {
                    return GetWobbleParameters(sdh).LaserEdgeAdj;
                }
                catch (Exception e)
                {
                    throw new LibraryException($"get LaserEdgeAdj error:\n{e.Message}");
                }
            }
            // Read-modify-write on the LaserEdgeAdj field.
            set
            {
                try
                {
                    Wobble_params_type wobbleParameters = GetWobbleParameters(sdh);

                    wobbleParameters.LaserEdgeAdj = value;

                    SetWobbleParameters(sdh, wobbleParameters);
                }
                catch (Exception e)
                {
                    throw new LibraryException($"set LaserEdgeAdj error:\n{e.Message}");
                }
            }
        }

        /// <summary>
        /// Takes sdh as a parameter, although every caller passes the field. It is the only place
        /// in this class that tests for 0, and every property depends on it for that test.
        /// </summary>
        private Wobble_params_type GetWobbleParameters(uint sdh)
        {
            try
            {
                if (sdh == 0)
                    throw new LibraryException($"no scanner connected");

                // A new block serves as the buffer that spk_get_wobble_parameters fills by ref.
                Wobble_params_type wobbleParameters = new Wobble_params_type();

                {
                    uint rc = ScanPackLib.spk_get_wobble_parameters(sdh, ref wobbleParameters);

                    SPK_RC retCode = (SPK_RC)rc;

                    if (rc != 0)
                        throw new LibraryException($"spk_get_wobble_parameters error: {retCode}");
                }

                // The caller gets the whole block and changes or reads one field of it.
                return wobbleParameters;
            }
            catch (Exception e)
            {
                // Adds its own prefix to the message, so property errors end up with two prefixes.
                throw new LibraryException($"GetWobbleParameters error:\n{e.Message}");
            }

        }

        /// <summary>
        /// No zero check is made here; every caller in this class reaches it only after
        /// GetWobbleParameters has succeeded with the same sdh, so 0 does not get this far from
        /// them.
        /// </summary>
        private void SetWobbleParameters(uint sdh, Wobble_params_type parameters)
        {
            try
            {
                uint rc = ScanPackLib.spk_set_wobble_parameters(sdh, ref parameters);

                SPK_RC retCode = (SPK_RC)rc;

                if (rc != 0)
                    throw new LibraryException($"spk_set_wobble_parameters error: {retCode}");
            }
            catch (Exception e)
            {
                throw new LibraryException($"SetWobbleParameters error:\n{e.Message}");
            }
        }
    }

    /// <summary>
    /// Same structure as WobbleParameters but for the raster block, whose type is nested in
    /// ScanPackLib; GetRasterParameters and SetRasterParameters do all the library calls.
    /// </summary>
    public class RasterParameters
    {
        private uint sdh;

        /// <summary>
        /// The constructor stores sdh unchecked; the zero test runs in GetRasterParameters on first
        /// use.
        /// </summary>
        public RasterParameters(uint sdh)
        {
            this.sdh = sdh;
        }

        /// <summary>
        /// Each get fetches the whole raster block and returns its PixelPitch.
        /// </summary>
        public float PixelPitch
        {
            get
            {
                try
                {
                    return GetRasterParameters(sdh).PixelPitch;
                }
                catch (Exception e)
                {
                    throw new LibraryException($"get Pixel Pitch error:\n{e.Message}");
                }
            }
            // Reads the block, replaces PixelPitch and writes it back, so all other raster fields
            // keep their current values.
            set
            {
                try
                {
                    ScanPackLib.Raster_params_type rasterParameters = GetRasterParameters(sdh);

                    rasterParameters.PixelPitch = value;

                    SetRasterParameters(sdh, rasterParameters);
                }
                catch (Exception e)
                {
                    throw new LibraryException($"set Pixel Pitch error:\n{e.Message}");
                }
            }
        }

        /// <summary>
        /// Independent of PointParameters.LinkRate: this one lives in the raster block.
        /// </summary>
        public float LinkRate
        {
            get
            {
                try
                {
                    return GetRasterParameters(sdh).LinkRate;
                }
                catch (Exception e)
                {
                    throw new LibraryException($"get LinkRate error:\n{e.Message}");
                }
            }
            // The same read-modify-write sequence is used as for PixelPitch.
            set
            {
                try
                {
                    ScanPackLib.Raster_params_type rasterParameters = GetRasterParameters(sdh);

                    rasterParameters.LinkRate = value;

                    SetRasterParameters(sdh, rasterParameters);
                }
                catch (Exception e)
                {
                    throw new LibraryException($"set LinkRate error:\n{e.Message}");
                }
            }
        }

        /// <summary>
        /// The property is named LinkSettleTc, but it maps to the block field LinkSettleTC.
        /// </summary>
        public float LinkSettleTc
        {
            get
            {
                try
                {
                    return GetRasterParameters(sdh).LinkSettleTC;
                }
                catch (Exception e)
                {
                    throw new LibraryException($"get LinkSettleTC error:\n{e.Message}");
                }
            }
            // The setter writes the LinkSettleTC field of the block read just before.
            set
            {
                try
                {
                    ScanPackLib.Raster_params_type rasterParameters = GetRasterParameters(sdh);

                    rasterParameters.LinkSettleTC = value;

                    SetRasterParameters(sdh, rasterParameters);
                }
                catch (Exception e)
                {
                    throw new LibraryException($"set LinkSettleTC error:\n{e.Message}");
                }
            }
        }
        
        /// <summary>
        /// Integer field, passed through without conversion.
        /// </summary>
        public int Replication
        {
            get
            {
                try
                {
                    return GetRasterParameters(sdh).Replication;
                }
                catch (Exception e)
                {
                    throw new LibraryException($"get Replication error:\n{e.Message}");
                }
            }
            // A value the library rejects appears as a nonzero rc from spk_set_raster_parameters
            // and is thrown with a "set Replication error:" prefix.
            set
            {
                try
                {
                    ScanPackLib.Raster_params_type rasterParameters = GetRasterParameters(sdh);

                    rasterParameters.Replication = value;

                    SetRasterParameters(sdh, rasterParameters);
                }
                catch (Exception e)
                {
                    throw new LibraryException($"set Replication error:\n{e.Message}");
                }
            }
        }

        /// <summary>
        /// PulseWidth is read from the raster block; it is separate from the Width set per pulse
        /// table entry in PointParameters.
        /// </summary>
        public float PulseWidth
        {
            get
            {
                try
                {
                    return GetRasterParameters(sdh).PulseWidth;
                }
                catch (Exception e)
                {
                    throw new LibraryException($"get PulseWidth error:\n{e.Message}");
                }
            }
            // Only PulseWidth changes; the rest of the block is written back as read.
            set
            {
                try
                {
                    ScanPackLib.Raster_params_type rasterParameters = GetRasterParameters(sdh);

                    rasterParameters.PulseWidth = value;

                    SetRasterParameters(sdh, rasterParameters);
                }
                catch (Exception e)
                {
                    throw new LibraryException($"set PulseWidth error:\n{e.Message}");
                }
            }
        }

        /// <summary>
        /// The raster block's Mode is separate from PointParameters.Mode.
        /// </summary>
        public int Mode
        {
            get
            {
                try
                {
                    return GetRasterParameters(sdh).Mode;
                }
                catch (Exception e)
                {
                    throw new LibraryException($"get Mode error:\n{e.Message}");
                }
            }
            // Read-modify-write of the raster Mode field.
            set
            {
                try
                {
                    ScanPackLib.Raster_params_type rasterParameters = GetRasterParameters(sdh);

                    rasterParameters.Mode = value;

                    SetRasterParameters(sdh, rasterParameters);
                }
                catch (Exception e)
                {
                    throw new LibraryException($"set Mode error:\n{e.Message}");
                }
            }
        }

        /// <summary>
        /// PixelFreq is returned as stored; no relation to PixelPitch is computed here.
        /// </summary>
        public float PixelFreq
        {
            get
            {
                try
                {
                    return GetRasterParameters(sdh).PixelFreq;
                }
                catch (Exception e)
                {
                    throw new LibraryException($"get Pixel Frequency error:\n{e.Message}");
                }
            }
            // The setter changes only PixelFreq, and any consistency between raster fields is left
            // to the library.
            set
            {
                try
                {
                    ScanPackLib.Raster_params_type rasterParameters = GetRasterParameters(sdh);

                    rasterParameters.PixelFreq = value;

                    SetRasterParameters(sdh, rasterParameters);
                }
                catch (Exception e)
                {
                    throw new LibraryException($"set Pixel Frequency error:\n{e.Message}");
                }
            }
        }

        /// <summary>
        /// Integer pixel count, read on each access.
        /// </summary>
        public int PixelCount
        {
            get
            {
                try
                {
                    return GetRasterParameters(sdh).PixelCount;
                }
                catch (Exception e)
                {
                    throw new LibraryException($"get PixelCount error:\n{e.Message}");
                }
            }
            // As with the other raster setters, an sdh of 0 throws in GetRasterParameters before
            // any write.
            set
            {
                try
                {
                    ScanPackLib.Raster_params_type rasterParameters = GetRasterParameters(sdh);

                    rasterParameters.PixelCount = value;

                    SetRasterParameters(sdh, rasterParameters);
                }
                catch (Exception e)
                {
                    throw new LibraryException($"set Pixel Count error:\n{e.Message}");
                }
            }
        }

        /// <summary>
        /// The only zero check in this class; every raster property depends on it both for reading
        /// and as the first step of every set.
        /// </summary>
        private ScanPackHelper.ScanPackLib.Raster_params_type GetRasterParameters(uint sdh)
        {
            try
            {
                if (sdh == 0)
                    throw new LibraryException($"no scanner connected");

                // A new block serves as the buffer that spk_get_raster_parameters fills by ref.
                ScanPackHelper.ScanPackLib.Raster_params_type rasterParameters = new ScanPackHelper.ScanPackLib.Raster_params_type();

                {
                    uint rc = ScanPackLib.spk_get_raster_parameters(sdh, ref rasterParameters);

                    SPK_RC retCode = (SPK_RC)rc;

                    if (rc != 0)
                        throw new LibraryException($"spk_get_wobble_parameters error: {retCode}");
                }

                return rasterParameters;
            }
            catch (Exception e)
            {
                throw new LibraryException($"GetWobbleParameters error:\n{e.Message}");
            }
        }

        /// <summary>
        /// Like SetWobbleParameters, it has no zero check and is reached only after
        /// GetRasterParameters succeeds.
        /// </summary>
        private void SetRasterParameters(uint sdh, ScanPackHelper.ScanPackLib.Raster_params_type parameters)
        {
            try
            {
                uint rc = ScanPackLib.spk_set_raster_parameters(sdh, ref parameters);

                SPK_RC retCode = (SPK_RC)rc;

                if (rc != 0)
                    throw new LibraryException($"spk_set_raster_parameters error: {retCode}");
            }
            catch (Exception e)
            {
                throw new LibraryException($"SetRasterParameters error:\n{e.Message}");
            }
        }
    }

    /// <summary>
    /// Reads port C as a whole word and changes it through separate set and clear calls that each
    /// take a bitmask.
    /// </summary>
    public class PortC
    {
        private uint sdh;

        /// <summary>
        /// The constructor stores sdh unchecked, like the other classes.
        /// </summary>
        public PortC(uint sdh)
        {
            this.sdh = sdh;
        }

        /// <summary>
        /// Read-only property; each access calls spk_get_port_c and returns the raw value without
        /// masking.
        /// </summary>
        public uint Value
        {
            get
            {
                try
                {
                    SPK_RC retCode;
                    // Initialized because C# requires a ref argument to be definitely assigned;
                    // the library writes the port value into it.
                    uint port_c_value = 0;

                    if (sdh == 0)
                        throw new LibraryException($"no scanner connected");

                    // The second argument is fixed at 0 for every port read in this file.
                    uint rc = ScanPackLib.spk_get_port_c(sdh, 0, ref port_c_value);

                    retCode = (SPK_RC)rc;

                    if (rc != 0)
                        throw new LibraryException($"Error calling ScanPackLib.spk_get_port_c: {retCode}");

                    return port_c_value;
                }
                catch (Exception e)
                {
                    throw new LibraryException($"PortCGet error:\n{e.Message}");
                }
            }
        }

        /// <summary>
        /// The mask goes straight to spk_clear_port_c; which bits it may contain is not checked
        /// here.
        /// </summary>
        public void Clear(uint bitmask)
        {
            try
            {
                if (sdh == 0)
                    throw new LibraryException($"no scanner connected");

                uint rc = ScanPackLib.spk_clear_port_c(sdh, bitmask);

                SPK_RC retCode = (SPK_RC)rc;

                if (rc != 0)
                    throw new LibraryException($"Error calling ScanPackLib.spk_clear_port_c: {retCode}");
            }
            catch (Exception e)
            {
                throw new LibraryException($"Port Clear error:\n{e.Message}");
            }
        }

        /// <summary>
        /// The mask is passed unchanged to spk_set_port_c; as with Clear, a nonzero rc is thrown
        /// with its SPK_RC name.
        /// </summary>
        public void Set(uint bitmask)
        {
            try
            {
                if (sdh == 0)
                    throw new LibraryException($"no scanner connected");

                uint rc = ScanPackLib.spk_set_port_c(sdh, bitmask);

                SPK_RC retCode = (SPK_RC)rc;

                if (rc != 0)
                    throw new LibraryException($"Error calling ScanPackLib.spk_set_port_c: {retCode}");
            }
            catch (Exception e)
            {
                throw new LibraryException($"Port Set error:\n{e.Message}");
            }
        }
    }

    /// <summary>
    /// Reads port F either raw or reduced to the three OutputSignalBits flags, and sets or clears
    /// its bits.
    /// </summary>
    public class PortF
    {
        private uint sdh;

        /// <summary>
        /// The constructor stores sdh unchecked; each member tests it before calling the library.
        /// </summary>
        public PortF(uint sdh)
        {
            this.sdh = sdh;
        }

        // return bits, not numbers.
        // use bitwise arithmetic to get number
        // value = bits & BitMask (AND)
        // bits = value | BitMask (OR)
        public OutputSignalBits OutputSignals
        {
            // Each get reads the whole port through spk_get_port_f and keeps only the bits named
            // by the three flags.
            get
            {
                try
                {
                    SPK_RC retCode;
                    uint port_f_value = 0;

                    if (sdh == 0)
                        throw new LibraryException($"No scanner connected");

                    uint rc = ScanPackLib.spk_get_port_f(sdh, 0, ref port_f_value);

                    retCode = (SPK_RC)rc;

                    if (rc != 0)
                        throw new LibraryException($"Error calling ScanPackLib.spk_get_sync_domain_status: {retCode}");

                    // Combined mask of ActiveBit, ReadyBit and ErrorBit.
                    OutputSignalBits outputSignalBits = OutputSignalBits.ActiveBit | OutputSignalBits.ReadyBit | OutputSignalBits.ErrorBit;

                    // All other port bits are dropped: if the port reads with ReadyBit plus some
                    // unrelated bit set, only ReadyBit is returned. The result can be 0 or any
                    // combination of the three flags.
                    return (OutputSignalBits)(port_f_value & (uint)outputSignalBits);
                }
                catch (Exception e)
                {
                    throw new LibraryException($"OutputSignalsGet error:\n{e.Message}");
                }
            }
        }

        /// <summary>
        /// Same library call as OutputSignals, but the value is returned unmasked.
        /// </summary>
        public uint Value
        {
            get
            {
                try
                {
                    SPK_RC retCode;
                    uint port_f_value = 0;

                    if (sdh == 0)
                        throw new LibraryException($"no scanner connected");

                    uint rc = ScanPackLib.spk_get_port_f(sdh, 0, ref port_f_value);

                    retCode = (SPK_RC)rc;

                    if (rc != 0)
                        throw new LibraryException($"Error calling ScanPackLib.spk_get_port_f: {retCode}");

                    return port_f_value;
                }
                catch (Exception e)
                {
                    throw new LibraryException($"PortFGet error:\n{e.Message}");
                }
            }
        }

        /// <summary>
        /// Converts the flags to a uint and delegates; flags can be combined with | to clear
        /// several at once.
        /// </summary>
        public void Clear(OutputSignalBits bits)
        {
            Clear((uint)bits);
        }

        /// <summary>
        /// Public, so callers can clear any mask, not just one built from OutputSignalBits.
        /// </summary>
        public void Clear(uint bitmask)
        {
            try
            {
                if (sdh == 0)
                    throw new LibraryException($"no scanner connected");

                uint rc = ScanPackLib.spk_clear_port_f(sdh, bitmask);

                SPK_RC retCode = (SPK_RC)rc;

                if (rc != 0)
                    throw new LibraryException($"Error calling ScanPackLib.spk_clear_port_f: {retCode}");
            }
            catch (Exception e)
            {
                throw new LibraryException($"Port Clear error:\n{e.Message}");
            }
        }

        /// <summary>
        /// The only public way to set port F bits, so outside code can set only values expressed as
        /// OutputSignalBits.
        /// </summary>
        public void Set(OutputSignalBits bits)
        {
            Set((uint)bits);
        }

        /// <summary>
        /// Private, unlike Clear(uint); within this class, only Set(OutputSignalBits) calls it.
        /// </summary>
        private void Set(uint bitmask)
        {
            try
            {
                if (sdh == 0)
                    throw new LibraryException($"no scanner connected");

                uint rc = ScanPackLib.spk_set_port_f(sdh, bitmask);

                SPK_RC retCode = (SPK_RC)rc;

                if (rc != 0)
                    throw new LibraryException($"Error calling ScanPackLib.spk_set_port_f: {retCode}");
            }
            catch (Exception e)
            {
                throw new LibraryException($"Port f Set error:\n{e.Message}");
            }
        }
    }
    /// <summary>
    /// Offers reading of port A only; this class has no set or clear members.
    /// </summary>
    public class PortA
    {
        private uint sdh;

        /// <summary>
        /// The constructor stores sdh unchecked; the zero test happens in Value.
        /// </summary>
        public PortA(uint sdh)
        {
            this.sdh = sdh;
        }

        // portA is input only here.
        public uint Value
        {
            // Each access calls spk_get_port_a and returns the raw port value.
            get 
            { 
                try
                {
                    SPK_RC retCode;
                    uint port_a_value = 0;

                    if (sdh == 0)
                        throw new LibraryException($"no scanner connected");

                    // The 0 variable is passed by ref and overwritten by the library; it is
                    // returned only when rc is 0.
                    uint rc = ScanPackLib.spk_get_port_a(sdh, 0, ref port_a_value);

                    retCode = (SPK_RC)rc;

                    if (rc != 0)
                        throw new LibraryException($"Error calling ScanPackLib.spk_get_port_a: {retCode}");

                    return port_a_value;
                }
                catch (Exception e)
                {
                    throw new LibraryException($"PortAGet error:\n{e.Message}");
                }
            }
        }
    }       
}
