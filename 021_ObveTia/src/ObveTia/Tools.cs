/*
 * Static helpers that share no state between calls. They parse dates and numbers from text,
 * convert between a 400-unit angle and degrees, and compute a 32-bit string hash. They also
 * perform a plain HTTP GET and turn a drive-letter path into its network path. The rest fill or
 * select combo box entries, test write access, and search for a file up the directory tree. The
 * TeltaTro helpers read and write the compact yyyyMMdd date forms.
 */
using System;
using System.Text;

using System.Runtime.InteropServices;

using System.Windows.Forms;

using System.IO;

using GIS4Mobile;
using System.Net;
using System.Data;

using System.Security.Principal;
using System.Security.AccessControl;

namespace ObveTia
{
    public static class Tools
    {

        /// <summary>
        /// WNetGetConnection from mpr.dll fills remoteName with the network name of a local drive
        /// name such as "X:". UNCPath calls it with a buffer and passes the buffer's capacity by
        /// reference.
        /// </summary>
        [DllImport("mpr.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern int WNetGetConnection([MarshalAs(UnmanagedType.LPTStr)] string localName, [MarshalAs(UnmanagedType.LPTStr)] System.Text.StringBuilder remoteName, ref int length);

        static string Product = "";
        static string Company = "";
        static string ComputerName = "";
        static string LogonServer = "";

        #region DATE/STRING/PARSE


        /// <summary>
        /// Reads either a "QDateTime(...)" text or anything DateTime.Parse accepts. Six or more
        /// comma-separated numbers become year, month, day, hour, minute and second. Three to five
        /// give only the date, and fewer leave DateTime's default value. A non-numeric part makes
        /// int.Parse throw.
        /// </summary>
        public static DateTime DateFromQT(string value)
        {
            if (value.IndexOf("QDateTime(") >= 0)
            {
                // Everything from the first '(' onward is kept and both kinds of parenthesis are
                // removed, leaving only the comma-separated list.
                value = value.Substring(value.IndexOf('(')).Replace("(", "").Replace(")", "");
                string[] sp = value.Split(',');
                DateTime d = new DateTime();
                if (sp.Length > 5)
                    d = new DateTime(int.Parse(sp[0]), int.Parse(sp[1]), int.Parse(sp[2]), int.Parse(sp[3]), int.Parse(sp[4]), int.Parse(sp[5]));
                else if (sp.Length > 2)
                    d = new DateTime(int.Parse(sp[0]), int.Parse(sp[1]), int.Parse(sp[2]));
                return d;
            }
            return DateTime.Parse(value);
        }


        /// <summary>
        /// Converts a path that starts with a drive letter and a colon into the network path of a
        /// mapped drive. Any other path, or a drive that is not mapped, is returned unchanged. For
        /// a mapped drive X:, X:\a\b becomes the share's name joined with a\b.
        /// </summary>
        public static string UNCPath(string originalPath)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder(512);
            int size = sb.Capacity;
            if (originalPath.Length > 2 && originalPath[1] == ':')
            {
                char c = originalPath[0];
                if (c >= 'a' && c <= 'z' || c >= 'A' && c <= 'Z')
                {
                    int error = WNetGetConnection(originalPath.Substring(0, 2), sb, ref size);
                    if (error == 0)
                    {
                        string pathRoot = Path.GetPathRoot(originalPath);
                        // GetFullPath normalises the path before the root is cut off, so only the
                        // part after the root is appended. TrimEnd removes trailing whitespace
                        // from the returned remote name.
                        string pathSuffix = Path.GetFullPath(originalPath).Substring(pathRoot.Length);
                        return Path.Combine(sb.ToString().TrimEnd(), pathSuffix);
                    }
                }
            }
            return originalPath;
        }

        /// <summary>
        /// Turns an angle on a 400-unit circle into degrees, reversing the direction and shifting
        /// the zero by 200 units. 100 gives 90 and 0 gives 180. 300 gives -90, which wrapping turns
        /// into 270. The loops keep the result in 0..360, both ends included.
        /// </summary>
        public static double grad2deg(double r)
        {
            double g = r * -1;
            g = (g + 200) * 360 / 400;

            while (g < 0)
                g = g + 360;
            while (g > 360)
                g = g - 360;
            return g;

        }

        /// <summary>
        /// Inverse of grad2deg: 90 degrees gives 200 - 100 = 100, and 270 gives -100, which
        /// wrapping turns into 300. The result stays in 0..400.
        /// </summary>
        public static double deg2grad(double r)
        {
            r= 200 - (r * 400 / 360);
            while (r < 0)
                r = r + 400;
            while (r > 400)
                r = r - 400;

            return r;
        }

        /// <summary>
        /// Hashes a string using two accumulators seeded with the same constant. Characters are
        /// read four at a time. The first two are packed as (second &lt;&lt; 16) | first and mixed
        /// into num, and the next two into num2. A missing second character counts as '\0'. Each
        /// step multiplies by 33 through the shift and add, and folds in the top bits with &gt;&gt;
        /// 27.
        /// </summary>
        public static int GetHashCode32(string s)
        {
                char[] cArray = s.ToCharArray();
                int Str_Len = cArray.Length - 1;
                    int num = 0x15051505;
                    int num2 = num;
                int idx = 0;
                    while (idx <= Str_Len)
                    {

                    char c = cArray[idx];
                    
                    int idx2 = idx + 1;
                    idx = idx2; 
                    char c2 = idx2 >Str_Len ? '\0' : cArray[idx];

                    num = (((num << 5) + num) + (num >> 0x1b)) ^ (c2 << 16 | c);
                    // The index is tested again after the first pair, so a string of one or two
                    // characters never changes num2. An empty string skips the loop and returns a
                    // value built from the seeds alone.
                    if (++idx > Str_Len)
                        break;

                    c = cArray[idx];
                    int idx3 = idx + 1;
                    idx = idx3;
                    c2 = idx3 > Str_Len ? '\0' : cArray[idx++];

                    num2 = (((num2 << 5) + num2) + (num2 >> 0x1b)) ^ ( (c2 << 16)| c );
                    }
                    // The multiply and the shifts rely on int overflow wrapping, as in C#'s
                    // default unchecked context, so the result may be negative.
                    return (num + (num2 * 0x5d588b65));
        }

        #endregion


        #region SEND_DATA_TO_SERVER


        /// <summary>
        /// Sends a GET to uri and returns the body line by line, with Environment.NewLine after
        /// each line, so any non-empty result ends in a newline. The timeout is three times the
        /// request's default. Exceptions from GetResponse are not caught here and reach the caller.
        /// </summary>
        public static string sendHttpGET(string uri)
        {
            WebRequest req = WebRequest.Create(uri);
            req.ContentType = "application/x-www-form-urlencoded;" + "charset= ISO-8859-1";
            req.Method = "GET";
            req.Timeout = req.Timeout * 3;

            WebResponse resp = req.GetResponse();

            if (resp == null) return null;

            using (resp)
            using (StreamReader sr = new StreamReader(resp.GetResponseStream()))
            {
                string s = "";
                string r;
                while ((r = sr.ReadLine()) != null)
                    s += r + System.Environment.NewLine;
                return s;
            }
        }


        #endregion


        /// <summary>
        /// Euclidean distance between (x1,y1) and (x2,y2); (0,0) and (3,4) give 5.
        /// </summary>
        public static double dist2d(double x1, double y1, double x2, double y2)
        {
            x2 -= x1;
            y2 -= y1;
            y2 *= y2;
            x2 *= x2;

            return Math.Sqrt(x2 + y2);
        }

        /// <summary>
        /// Selects the first item whose trimmed text equals v trimmed. For items bound as
        /// DataRowView, the first column of the row is compared as well. When nothing matches, it
        /// returns false and leaves the selection alone.
        /// </summary>
        public static bool CmbSetValue(ComboBox c, string v)
        {
            for (int i = 0; i < c.Items.Count; i++)
            {
                if (c.Items[i].ToString().Trim() == v.Trim())
                {
                    c.SelectedIndex = i;
                    return true;
                }

                DataRowView drv = c.Items[i] as DataRowView;
                if (drv != null)
                {
                    if (drv.Row[0].ToString().Trim() == v.Trim())
                    {
                        c.SelectedIndex = i;
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Refills the combo box with "name,number" entries. When kommune is not empty, it selects
        /// the first entry whose text contains kommune anywhere. So "Aal" selects "Aalborg,851",
        /// and "0" already matches the first entry, "Vælg kommune,0".
        /// </summary>
        public static bool KommuneDropdown(ref ComboBox cmbKommune, string kommune)
        {
            cmbKommune.Items.Clear();
            cmbKommune.Items.Add("Vælg kommune,0");
            cmbKommune.Items.Add("Aabenraa,580");
            cmbKommune.Items.Add("Aalborg,851");
            cmbKommune.Items.Add("Aarhus,751");
            cmbKommune.Items.Add("Albertslund,165");
            cmbKommune.Items.Add("Allerød,201");
            cmbKommune.Items.Add("Assens,420");
            cmbKommune.Items.Add("Ballerup,151");
            cmbKommune.Items.Add("Billund,530");
            cmbKommune.Items.Add("Bornholm,400");
            cmbKommune.Items.Add("Brøndby,153");
            cmbKommune.Items.Add("Brønderslev,810");
            cmbKommune.Items.Add("Dragør,155");
            cmbKommune.Items.Add("Egedal,240");
            cmbKommune.Items.Add("Esbjerg,561");
            cmbKommune.Items.Add("Faaborg-Midtfyn,430");
            cmbKommune.Items.Add("Fanø,563");
            cmbKommune.Items.Add("Favrskov,710");
            cmbKommune.Items.Add("Faxe,320");
            cmbKommune.Items.Add("Fredensborg,210");
            cmbKommune.Items.Add("Fredericia,607");
            cmbKommune.Items.Add("Frederiksberg,147");
            cmbKommune.Items.Add("Frederikshavn,813");
            cmbKommune.Items.Add("Frederikssund,250");
            cmbKommune.Items.Add("Furesø,190");
            cmbKommune.Items.Add("Gentofte,157");
            cmbKommune.Items.Add("Gladsaxe,159");
            cmbKommune.Items.Add("Glostrup,161");
            cmbKommune.Items.Add("Greve,253");
            cmbKommune.Items.Add("Gribskov,270");
            cmbKommune.Items.Add("Guldborgsund,376");
            cmbKommune.Items.Add("Haderslev,510");
            cmbKommune.Items.Add("Halsnæs,260");
            cmbKommune.Items.Add("Hedensted,766");
            cmbKommune.Items.Add("Helsingør,217");
            cmbKommune.Items.Add("Herlev,163");
            cmbKommune.Items.Add("Herning,657");
            cmbKommune.Items.Add("Hillerød,219");
            cmbKommune.Items.Add("Hjørring,860");
            cmbKommune.Items.Add("Holbæk,316");
            cmbKommune.Items.Add("Holstebro,661");
            cmbKommune.Items.Add("Horsens,615");
            cmbKommune.Items.Add("Hvidovre,167");
            cmbKommune.Items.Add("Høje-Taastrup,169");
            cmbKommune.Items.Add("Hørsholm,223");
            cmbKommune.Items.Add("Ikast-Brande,756");
            cmbKommune.Items.Add("Ishøj,183");
            cmbKommune.Items.Add("Jammerbugt,849");
            cmbKommune.Items.Add("Kalundborg,326");
            cmbKommune.Items.Add("Kerteminde,440");
            cmbKommune.Items.Add("Kolding,621");
            cmbKommune.Items.Add("København,101");
            cmbKommune.Items.Add("Køge,259");
            cmbKommune.Items.Add("Langeland,482");
            cmbKommune.Items.Add("Lejre,350");
            cmbKommune.Items.Add("Lemvig,665");
            cmbKommune.Items.Add("Lolland,360");
            cmbKommune.Items.Add("Lyngby-Taarbæk,173");
            cmbKommune.Items.Add("Læsø,825");
            cmbKommune.Items.Add("Mariagerfjord,846");
            cmbKommune.Items.Add("Middelfart,410");
            cmbKommune.Items.Add("Morsø,773");
            cmbKommune.Items.Add("Norddjurs,707");
            cmbKommune.Items.Add("Nordfyns,480");
            cmbKommune.Items.Add("Nyborg,450");
            cmbKommune.Items.Add("Næstved,370");
            cmbKommune.Items.Add("Odder,727");
            cmbKommune.Items.Add("Odense,461");
            cmbKommune.Items.Add("Odsherred,306");
            cmbKommune.Items.Add("Randers,730");
            cmbKommune.Items.Add("Rebild,840");
            cmbKommune.Items.Add("Ringkøbing-Skjern,760");
            cmbKommune.Items.Add("Ringsted,329");
            cmbKommune.Items.Add("Roskilde,265");
            cmbKommune.Items.Add("Rudersdal,230");
            cmbKommune.Items.Add("Rødovre,175");
            cmbKommune.Items.Add("Samsø,741");
            cmbKommune.Items.Add("Silkeborg,740");
            cmbKommune.Items.Add("Skanderborg,746");
            cmbKommune.Items.Add("Skive,779");
            cmbKommune.Items.Add("Slagelse,330");
            cmbKommune.Items.Add("Solrød,269");
            cmbKommune.Items.Add("Sorø,340");
            cmbKommune.Items.Add("Stevns,336");
            cmbKommune.Items.Add("Struer,671");
            cmbKommune.Items.Add("Svendborg,479");
            cmbKommune.Items.Add("Syddjurs,706");
            cmbKommune.Items.Add("Sønderborg,540");
            cmbKommune.Items.Add("Thisted,787");
            cmbKommune.Items.Add("Tårnby,185");
            cmbKommune.Items.Add("Tønder,550");
            cmbKommune.Items.Add("Vallensbæk,187");
            cmbKommune.Items.Add("Varde,573");
            cmbKommune.Items.Add("Vejen,575");
            cmbKommune.Items.Add("Vejle,630");
            cmbKommune.Items.Add("Vesthimmerlands,820");
            cmbKommune.Items.Add("Viborg,791");
            cmbKommune.Items.Add("Vordingborg,390");
            cmbKommune.Items.Add("Ærø,492");


            cmbKommune.Items.Add("GST,99;");
            cmbKommune.Items.Add("881, 881");


            // An empty kommune skips the search and returns false. This call then selects nothing,
            // since the items were just cleared.
            if (kommune.Length > 0)
            {
                for (int n = 0; n < cmbKommune.Items.Count; n++)
                {
                    if (cmbKommune.Items[n].ToString().IndexOf(kommune) >= 0)
                    {
                        cmbKommune.SelectedIndex = n;
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Tests write permission by creating Access.txt in path with DeleteOnClose, so the file is
        /// removed as soon as the using block closes it. Any exception, such as a missing folder or
        /// denied access, gives false. File.Create overwrites an Access.txt that already exists
        /// there.
        /// </summary>
        public static bool HasAccessToWrite(string path)
        {
            try
            {
                using (File.Create(Path.Combine(path, "Access.txt"), 1, FileOptions.DeleteOnClose))
                { }
                return true;
            }
            catch
            {
                return false;
            }
        }


        #region Teltatro Date / string etc.



        /// <summary>
        /// Reads TeltaTro date text. Text with no '-' and at least 8 characters is read as
        /// yyyyMMdd, followed by HHmmss when longer. Exactly 14 characters give a full time, while
        /// 9 to 13 make Substring throw. Other text goes through DateTime.TryParse, which leaves
        /// DateTime.MinValue on failure.
        /// </summary>
        public static DateTime DateFromMIValue(string teltatroDate)
        {
            DateTime wResult;
            if (teltatroDate.IndexOf("-") < 0 && teltatroDate.Length >= 8)
            {
                // teltatro gives date in format yyyyMMdd return as DateTime
                int wYear = int.Parse(teltatroDate.Substring(0, 4));
                int wMonth = int.Parse(teltatroDate.Substring(4, 2));
                int wDay = int.Parse(teltatroDate.Substring(6, 2));
                int wHour = 0;
                int wMin = 0;
                int wSec = 0;
                if (teltatroDate.Length > 8)
                {
                    wHour = int.Parse(teltatroDate.Substring(8, 2));
                    wMin = int.Parse(teltatroDate.Substring(10, 2));
                    wSec = int.Parse(teltatroDate.Substring(12, 2));
                }

                wResult = new DateTime(wYear, wMonth, wDay, wHour, wMin, wSec);
            }
            else
                DateTime.TryParse(teltatroDate, out wResult);

            return wResult;

        }


        /// <summary>
        /// Pads the number part of a house number to three digits and upper-cases what follows it.
        /// The number part runs up to the last digit, so "7b" gives "007B" and "1234" stays "1234".
        /// For "12-14" that part is not a plain number, so int.Parse throws and the text is
        /// returned unchanged. Text with no digits is also returned unchanged.
        /// </summary>
        public static string BBRHusnummer(string husnr)
        {
            // transform "28A" -> "028A"
            try
            {
                int pos = husnr.LastIndexOfAny("0123456789".ToCharArray());
                if (pos >= 0)
                {
                    int i = int.Parse(husnr.Substring(0, pos + 1));
                    return i.ToString("000") + husnr.Substring(pos + 1).ToUpper();
                }
            }
            catch
            { }

            return husnr;
        }

        /// <summary>
        /// Prepends padChar until the text is at least len characters long. A padChar of several
        /// characters can overshoot: LeftPad("7", "ab", 4) gives "abab7".
        /// </summary>
        public static string LeftPad(string sInput, string padChar, int len)
        {
            string sResult = sInput;

            while (sResult.Length < len)
                sResult = padChar + sResult;

            return sResult;
        }

        /// <summary>
        /// Returns today's date in the text format suited to the TeltaTro column type and width. A
        /// char column of width 10 or more gets "yyyy-MM-dd".
        /// </summary>
        public static string GetDateValueForTeltaTroFieldType(string sTyp, int len)
        {
            if (sTyp == "1" && len >= 10)
                return DateTime.Now.ToString(@"yyyy-MM-dd");
            else if (sTyp == "1")
                return DateTime.Now.ToString(@"yyyyMMdd");
            else if (sTyp == "2" || sTyp == "5")
                return DateTime.Now.ToString(@"yyyyMMdd");
            else if (sTyp == "38")
                return DateTime.Now.ToString(@"yyyyMMddHHmmss000");

            return DateTime.Now.ToString(@"yyyyMMdd");
        }




        #endregion



        #region PARSE



        /// <summary>
        /// Takes the first number out of free text and parses it whatever decimal separator the
        /// current culture uses. Empty text gives 0. Null text, and text that fails to parse, throw
        /// inside the try and also give 0.
        /// </summary>
        public static double MyParse(string s)
        {
            if (s == "")
                return 0;
            try
            {
                string src = s;
                string pars = "0123456789,.-";

                // The start moves back from the first digit over any digits, commas, dots or minus
                // signs just before it. In "ca. -12,5 m" the minus is kept and "ca. " is dropped.
                // When no digit exists, the text is kept as a whole.
                int pos = src.IndexOfAny("0123456789".ToCharArray());
                while (pos > 0 && pars.IndexOf(src[pos - 1]) >= 0)
                    pos--;

                if (pos > 0)
                    src = src.Substring(pos);

                src = src.Trim();

                // The number ends at the first character outside that set, which leaves "-12,5" in
                // the example above.
                for (int n = 0; n < src.Length; n++)
                {
                    if (pars.IndexOf(src.Substring(n, 1)) < 0)
                    {
                        src = src.Substring(0, n);
                        break;
                    }

                }

                // Formatting 0.5 shows whether the current culture writes a comma as its decimal
                // separator. All dots or all commas are then changed to that separator, so "-12,5"
                // parses as -12.5 in either culture. Text using both, such as "1.234,5", ends up
                // with two of one separator and gives 0.
                char c = ',';

                double d = 0.5d;

                string ods =d.ToString();
                if (ods.IndexOf(c) > 0)
                    d = double.Parse(src.Replace(".", ","));
                else
                    d = double.Parse(src.Replace(",", "."));           
                
                return d;

            }
            catch
            {
                return 0;
            }
        }





        #endregion


        /// <summary>
        /// Looks for file in path and then in each parent folder in turn, returning the first full
        /// path found, or an empty string. The climb stops once the folder path is 5 characters or
        /// shorter. From C:\a\b it checks C:\a\b and C:\a, but not C:\.
        /// </summary>
        public static string FindFileInPath(string path, string file)
        {
            if (File.Exists(path + @"\" + file))
                return path + @"\" + file;

            if (path.Length > 5 && Path.GetDirectoryName(path) != null)
                return FindFileInPath(Path.GetDirectoryName(path), file);

            return "";
        }




    }
}
