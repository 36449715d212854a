/*
 * Builds one snapshot of receiver state from a batch of NMEA-style text lines. Both Parse
 * overloads hand an array to ParseSentences. It sorts the lines by header with SENTENCE_ORDER,
 * validates each with CheckSentence and dispatches on the six-character header. Some parsers
 * return a value that is assigned to a property; others receive the GPSReading and write into it,
 * so several sentence kinds share FixedGpsData and CrescentVector and the one processed last wins.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Telviren.SDK.GIS.GPS.Sentences;

namespace Telviren.SDK.GIS.GPS
{
    /// <summary>
    ///     Contains all the information the gps reciever has given us.
    /// </summary>
    public class GPSReading
    {
        /// <summary>
        /// Tags recorded in Sentences to show which sentence kinds contributed to a reading; GL and
        /// GN talker variants are recorded under the GP member of the same type.
        /// </summary>
        public enum TalkerID
        {
            UNKOWN,
            GPGGA,
            GPGSA,
            GPRMC,
            GPGSV,
            GPZDA,
            PASHR,
            PSSN,
            HRS01,
            HRS02,
            HRS03,
            HRS04,
            HRS07,
            HRS08,
            HRS09,
            HRS10,
            PSMCC,
            HCHDG,
            PRDID,
            PTCF
        }

        #region Public properties

        /// <summary>
        ///     Orientation heading provided by the Crescent proprietary sentences
        /// </summary>
        public PashrData CrescentVector
        {
            get { return _crescentVector; }
            set { _crescentVector = value; }
        }

        /// <summary>
        ///     DOP and active satellites sentences data
        /// </summary>
        public GsaData DopActiveSatellites
        {
            get { return _dopActiveSatellites; }
            set { _dopActiveSatellites = value; }
        }

        /// <summary>
        ///     Fixed GPS information position for a particular instance
        /// </summary>
        public GgaData FixedGpsData
        {
            get { return _fixedGpsData; }
            set { _fixedGpsData = value; }
        }

        /// <summary>
        ///     Ground vector information for a particular instance
        /// </summary>
        public VtgData GroundVector
        {
            get { return _groundVector; }
            set { _groundVector = value; }
        }

        /// <summary>
        ///     List of satellites we can see at the moment
        /// </summary>
        public List<GsvData> SatellitesInView
        {
            get { return _satellitesInView; }
            set { _satellitesInView = value; }
        }

        /// <summary>
        /// Since the backing field is a HashSet, each TalkerID appears at most once however many
        /// lines of that type arrived.
        /// </summary>
        public IEnumerable<TalkerID> Sentences
        {
            get { return _sentences; }
        }

        /// <summary>
        ///     Signal strength information data
        /// </summary>
        public MssData SignalStrength
        {
            get { return _signalStrength; }
            set { _signalStrength = value; }
        }

        /// <summary>
        ///     RMC summary data
        /// </summary>
        public RmcData Summary
        {
            get { return _summary; }
            set { _summary = value; }
        }

        #endregion

        #region Protected variables

        /// <summary>
        /// Every field starts as an empty object or empty list, so a property with no matching
        /// sentence returns that empty value rather than null.
        /// </summary>
        protected PashrData _crescentVector = new PashrData();

        /// <summary>
        ///     DOP and active satellites sentences data
        /// </summary>
        protected GsaData _dopActiveSatellites = new GsaData();

        /// <summary>
        ///     Fixed GPS information position for a particular instance
        /// </summary>
        protected GgaData _fixedGpsData = new GgaData();

        /// <summary>
        ///     Ground vector information for a particular instance
        /// </summary>
        protected VtgData _groundVector = new VtgData();

        /// <summary>
        ///     List of satellites we can see at the moment
        /// </summary>
        protected List<GsvData> _satellitesInView = new List<GsvData>();

        protected HashSet<TalkerID> _sentences = new HashSet<TalkerID>();

        /// <summary>
        ///     Signal strength information data
        /// </summary>
        protected MssData _signalStrength = new MssData();

        /// <summary>
        ///     RMC summary data
        /// </summary>
        protected RmcData _summary = new RmcData();

        #endregion

        #region Public methods

        /// <summary>
        /// Returns true only when the line starts with '$', holds just letters, digits, whitespace,
        /// commas, dots, minus and plus signs up to a '*', and the hex value after '*' equals the
        /// XOR of the characters between '$' and '*'. Any exception, such as no hex digits after
        /// '*', yields false. Example: "$AB*03" passes, since 0x41 XOR 0x42 is 0x03.
        /// </summary>
        public static bool CheckSentence(string sentence)
        {
            var result = false;
            // Shape check only; it is not anchored at the end, so anything may follow the hex
            // digits.
            var checkSentence = new Regex(@"^\$([A-Za-z0-9\s]|,|\.|-|\+)*\*[A-Za-z0-9]*");
            // The leading '$' cannot satisfy [^$], so the first match starts at the next character
            // and stops before '*', giving the checksummed body.
            var checkCRC = new Regex(@"[^\$]([A-Za-z0-9\s]|,|-|\.|\+)*");
            // Matches everything from '$' through '*'; removing it leaves only the checksum digits
            // for the hex parse.
            var getCRC = new Regex(@"^\$([A-Za-z0-9\s]|,|\.|-|\+)*\*");

            if (checkSentence.Match(sentence).Success)
            {
                var crc = checkCRC.Match(sentence).Value;

                try
                {
                    var crcOut = int.Parse(getCRC.Replace(sentence, ""), NumberStyles.HexNumber);
                    crc.ToCharArray();

                    char calc = '\0';
                    foreach (var b in crc)
                        calc ^= b;

                    if (crcOut == calc)
                    {
                        result = true;
                    }
                }
                catch
                {
                }
            }


            return result;
        }

        /// <summary>
        /// Lines are handled in this order, and later sentences overwrite shared properties, so a
        /// type further down wins over one above it. "$PTCF," includes the comma because that
        /// header is shorter than six characters. Unlisted headers, including every GL/GN variant,
        /// $PSSN and $HRS17, get index -1 and are processed first.
        /// </summary>
        public static readonly List<string> SENTENCE_ORDER = new List<string> { "$GPGSA", "$GPGSV", "$GPGGA", "$GPRMC", "$GPZDA", "$PASHR", "$HRS01", "$HRS02", "$HRS03", "$HRS04", "$HRS07", "$PSMCC", "$HCHDG", "$HRS08", "$HRS09", "$HRS10", "$PRDID", "$PTCF," };

        public static GPSReading Parse(IEnumerable<string> inputStrings)
        {
            var result = ParseSentences(inputStrings.ToArray());

            return result;
        }

        /// <summary>
        ///     Parses each sentences and sets each attribute's value accordingly
        /// </summary>
        public static GPSReading Parse(string inputString)
        {
            // Splitting on CR and LF separately leaves an empty entry for every CRLF pair; empty
            // entries fail CheckSentence and are skipped.
            GPSReading result;
            // parse input string, if possible
            var inputStrings = inputString.Split(new[] { '\r', '\n' });
            result = ParseSentences(inputStrings);

            return result;
        }

        #endregion

        #region Protected methods

        private static string[] OrderSentences(string[] unOrdered)
        {
            // OrderBy is stable, so lines with the same prefix, such as several $GPGSV parts, keep
            // their input order and SatellitesInView is filled in arrival order. The prefix lookup
            // here is case-sensitive, unlike the upper-cased switch in ParseSentences.
            return unOrdered.OrderBy(x => SENTENCE_ORDER.IndexOf(new string(x.Take(6).ToArray()))).ToArray();
        }

        /// <summary>
        /// Starts from a fresh GPSReading and silently drops lines that fail the checksum or have
        /// an unhandled header. Because the prefix is upper-cased and the GP, GL and GN variants
        /// are listed together, all three share one branch.
        /// </summary>
        private static GPSReading ParseSentences(string[] unOrdered)
        {
            GPSReading result = new GPSReading();

            var stringSplit = OrderSentences(unOrdered);
            for (var i = 0; i < stringSplit.Length; ++i)
            {
                if (CheckSentence(stringSplit[i]))
                {
                    var sentenceHead = stringSplit[i].Trim().Substring(0, 6).ToUpper();
                    switch (sentenceHead)
                    {
                        // MSS and VTG lines are recognised but ignored: no property is set and
                        // nothing is added to Sentences, so SignalStrength and GroundVector keep
                        // their initial empty objects.
                        case ("$GPMSS"):
                        case ("$GLMSS"):
                        case ("$GNMSS"):
                        case ("$GPVTG"):
                        case ("$GLVTG"):
                        case ("$GNVTG"):
                            break;
                        case ("$GPGSA"):
                        case ("$GLGSA"):
                        case ("$GNGSA"):
                            result.DopActiveSatellites = GsaData.Parse(stringSplit[i]);
                            result._sentences.Add(TalkerID.GPGSA);
                            break;
                        case ("$GPGSV"):
                        case ("$GLGSV"):
                        case ("$GNGSV"):
                            // GSV comes in several parts, so each one is appended rather than
                            // assigned; the list grows with every GSV line in the batch.
                            result.SatellitesInView.Add(GsvData.Parse(stringSplit[i]));
                            result._sentences.Add(TalkerID.GPGSV);
                            break;
                        case ("$GPGGA"):
                        case ("$GLGGA"):
                        case ("$GNGGA"):
                            result.FixedGpsData = GgaData.Parse(stringSplit[i]);
                            result._sentences.Add(TalkerID.GPGGA);
                            break;
                        case ("$GPRMC"):
                        case ("$GLRMC"):
                        case ("$GNRMC"):
                            // TryParse is used here, so a line that fails to parse leaves Summary
                            // unchanged and does not record GPRMC.
                            RmcData rmc = null;
                            if (RmcData.TryParse(stringSplit[i], out rmc))
                            {
                                result.Summary = rmc;
                                result._sentences.Add(TalkerID.GPRMC);
                            }
                            break;
                        case ("$GPZDA"):
                        case ("$GLZDA"):
                        case ("$GNZDA"):
                            result._sentences.Add(TalkerID.GPZDA);
                            ZdaData.Update(result, stringSplit[i]);
                            break;
                        case ("$PASHR"):
                            result.CrescentVector = PashrData.Parse(stringSplit[i]);
                            result._sentences.Add(TalkerID.PASHR);
                            break;
                        case ("$PRDID"):
                            // PRDID and PTCF come last in SENTENCE_ORDER, so when present they
                            // replace any CrescentVector set earlier by PSSN, PASHR or
                            // HRS01/HRS02.
                            result.CrescentVector = TransformCrescentData(PrdidData.Parse(stringSplit[i]));
                            result._sentences.Add(TalkerID.PRDID);
                            break;
                        case ("$PTCF,"):
                            result.CrescentVector = TransformCrescentData(PtcfData.Parse(stringSplit[i]));
                            result._sentences.Add(TalkerID.PTCF);
                            break;
                        case ("$HRS01"):
                            result._sentences.Add(TalkerID.HRS01);
                            // HRS01 and HRS02 rebuild both FixedGpsData and CrescentVector; they
                            // follow $GPGGA in SENTENCE_ORDER, so their position replaces the GGA
                            // one.
                            TelvirenWGS84.Update(TalkerID.HRS01, result, stringSplit[i]);
                            break;
                        case ("$HRS02"):
                            result._sentences.Add(TalkerID.HRS02);
                            TelvirenWGS84.Update(TalkerID.HRS02, result, stringSplit[i]);
                            break;
                        case ("$HRS03"):
                            result._sentences.Add(TalkerID.HRS03);
                            HRS03.Update(TalkerID.HRS03, result, stringSplit[i]);
                            break;
                        case ("$HRS04"):
                            result._sentences.Add(TalkerID.HRS04);
                            HRS04.Update(TalkerID.HRS04, result, stringSplit[i]);
                            break;
                        case ("$HRS07"):
                            result._sentences.Add(TalkerID.HRS07);
                            HRS07.Update(TalkerID.HRS07, result, stringSplit[i]);
                            break;
                        case ("$HRS08"):
                            result._sentences.Add(TalkerID.HRS08);
                            HRS08.Update(result, stringSplit[i]);
                            break;
                        case ("$HRS09"):
                            result._sentences.Add(TalkerID.HRS09);
                            HRS09.Update(result, stringSplit[i]);
                            break;
                        case ("$HRS10"):
                            result._sentences.Add(TalkerID.HRS10);
                            HRS10.Update(result, stringSplit[i]);
                            break;
                        case ("$HRS17"):
                            result._sentences.Add(TalkerID.HRS09);
                            HRS07.UpdateWithClock(result, stringSplit[i]);
                            break;
                        case ("$PSMCC"):
                            result._sentences.Add(TalkerID.PSMCC);
                            Psmcm.Update(result, stringSplit[i]);
                            break;
                        case ("$HCHDG"):
                            result._sentences.Add(TalkerID.HCHDG);
                            Hchdg.Update(result, stringSplit[i]);
                            break;
                        default:
                            {
                                // Headers shorter than six characters, such as $PSSN, reach this
                                // branch and are matched on the text before the first comma. A
                                // line with no comma makes IndexOf return -1 and Substring throw,
                                // and nothing here catches it.
                                var sub = stringSplit[i].Trim()
                                                .Substring(0, stringSplit[i].IndexOf(','));
                                switch (sub)
                                {
                                    case ("$PSSN"):
                                        result._sentences.Add(TalkerID.PSSN);
                                        PssnData.Update(result, stringSplit[i]);
                                        break;
                                }
                            }
                            break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        ///     Transforms the PRDID data into its equivalent PashrData for a uniform access in our code. PRDID is a cheaper
        ///     variant sentence providing only heading, pitch and roll
        /// </summary>
        private static PashrData TransformCrescentData(PrdidData prdidData)
        {
            // Heading, Pitch and Roll are copied; UtcTime and TrueHeading stay null.
            return new PashrData
            {
                Heading = prdidData.Heading,
                Pitch = prdidData.Pitch,
                Roll = prdidData.Roll
            };
        }

        /// <summary>
        /// Same mapping as the PRDID overload plus TrueHeading; UtcTime stays null.
        /// </summary>
        private static PashrData TransformCrescentData(PtcfData ptcfData)
        {
            return new PashrData
            {
                Heading = ptcfData.Heading,
                TrueHeading = ptcfData.TrueHeading,
                Pitch = ptcfData.Pitch,
                Roll = ptcfData.Roll
            };
        }

        #endregion
    }
}
