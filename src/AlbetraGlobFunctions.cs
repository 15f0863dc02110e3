/*
 * Static helpers for the whole application: hourly and per-second text logs under
 * RootDirectoryforData with age-based pruning, a hand-built hardware report from the HardwareInfo
 * library, zip backup and restore through an Uploads folder, and attribute-keyed records in the
 * Application.config XML file. Logging errors go to Program.SignalSer when it is started,
 * otherwise to Program.ConsoleScreen. The XML helpers share XMLPath and reload and save the whole
 * file on each call, so XMLCreate or XMLUpdate must create the file before XMLInsert, XMLRead or
 * XMLDelete can use it. Generic XmlSerializer helpers save and load whole objects.
 */
using System;

using System.Collections.Generic;

using System.Text;


using System.Windows.Forms;

using System.Diagnostics;

using Hardware.Info;


using System.Runtime.CompilerServices;

using System.Net.NetworkInformation;

using System.IO;

using System.IO.Ports;


using System.Xml;

using System.Xml.Serialization;
using System.Linq;
using System.Net.Sockets;

namespace RenviLix;

static class AlbetraGlobFunctions

{
    /// <summary>
    /// One shared instance; CheckAllHardware refreshes it before reading, so its lists hold
    /// whatever the last refresh found.
    /// </summary>
    public static readonly HardwareInfo hardwareInfo = new HardwareInfo();
    /// <summary>
    /// Prefix for the log folders. The EventsLogTofile and TerminalLogTofile methods concatenate it
    /// without a separator, so it must end with one; left empty, the log folders resolve against
    /// the current directory.
    /// </summary>
    public static string RootDirectoryforData = "";
    /// <summary>
    /// Looked up once, when the class is first used; if no MainForm is open at that moment it stays
    /// null, and TrackThis with AutoSave false calls through it.
    /// </summary>
    public static MainForm mainForm = Application.OpenForms.OfType<MainForm>().SingleOrDefault();

    /// <summary>
    /// Settings file beside the executable, read and rewritten whole by every XML helper.
    /// </summary>
    public static string XMLPath = AppContext.BaseDirectory + "Application.config";
    /// <summary>
    /// Root element name that XMLUpdate uses when it has to create the file.
    /// </summary>
    public static string xmlroot = "ProjectDetails";
    static ProcessStartInfo startInfo;
    static List<string> _shellResult;
    static byte[] _oldDnsBytes1;
    static byte[] _oldDnsBytes2;
    static string _oldDns1;
    static string _oldDns2;
    /// <summary>
    /// Holder for one wireless network's name, rate and signal, all kept as text.
    /// </summary>
    public class WiFiData
    {
        public string? Name { get; set; }
        public string? Rate { get; set; }
        public string? Signal { get; set; }
    }

    public static void ReloadSettings(string settingTable = "settings") { }
    /// <summary>
    /// With AutoSave the text goes to the current hourly file in EventsLog; otherwise it is only
    /// shown through mainForm and not saved.
    /// </summary>
    public static void TrackThis(string TextToAdd, bool AutoSave)
    {
        if (AutoSave)
            EventsLogTofile(TextToAdd);
        else
            mainForm.WriteToConsole(TextToAdd);
    }
    public static void ConfirmUDPSettingRequest()
    {
        // Clears the Program flag that marks a UDP setting as still awaited.
        Program.WaitForUDPSetting = false;
    }
    public static void setUDPSetting(String udpSetting)
    {
        // Stores the setting text in Program.udpSettingString, replacing any earlier value.
        Program.udpSettingString = udpSetting;
    }
    /// <summary>
    /// Names the file down to the second, so calls within one second share a file and each new
    /// second starts another; at 14:07:09 the name ends in -14-07-09.log. No old files are pruned
    /// here.
    /// </summary>
    public static void EventsToFile(string consoleText, bool LogToFile)
    {
        string LogFilePath = Path.Combine(RootDirectoryforData, "EventsLog");
        string fileName = $"{DateTime.Now:yyyy-MM-dd-HH-mm-ss}.log";
        string filePath = Path.Combine(LogFilePath, fileName);
        consoleText += Environment.NewLine;

        try
        {
            if (!Directory.Exists(LogFilePath))
                Directory.CreateDirectory(LogFilePath);

            if (File.Exists(filePath))
                File.AppendAllText(filePath, consoleText);
            else
                File.WriteAllText(filePath, consoleText);
        }
        catch (Exception ex)
        {
            // The error goes back through TrackThis; with LogToFile true it lands in the hourly
            // EventsLog file rather than on the console.
            TrackThis("Error while saving console events: " + ex.Message, LogToFile);
        }
    }
    /// <summary>
    /// Appends to one file per hour in EventsLog. The name keeps the spaces of its date format and
    /// an unpadded hour, giving 'yyyy - MM - dd -H.log', so 9 a.m. ends in '-9.log' and 14:00 in
    /// '-14.log'.
    /// </summary>
    static void EventsLogTofile(String TextToAdd)
    {
        string FileNameDate = RootDirectoryforData + "EventsLog/" + DateTime.Now.Date.ToString("yyyy - MM - dd ") + "-" + DateTime.Now.Hour.ToString() + ".log";
        // Folder creation sits outside the try, so a failure here reaches the caller instead of
        // the error report below.
        if (!Directory.Exists(RootDirectoryforData + "EventsLog")) Directory.CreateDirectory(RootDirectoryforData + "EventsLog");
        TextToAdd = TextToAdd + "\r\n";
        try
        {
            if (File.Exists(FileNameDate))
            {
                File.AppendAllText(FileNameDate, TextToAdd);
            }
            else
            {
                File.WriteAllText(FileNameDate, TextToAdd);
            }

            //remove old files
            string[] files = Directory.GetFiles(RootDirectoryforData + "EventsLog/");
            // Pruning runs on every write: with ProjectCashLogDays at 7, any file in the folder
            // created more than seven days ago is deleted.
            foreach (var file in files)
            {
                System.IO.FileInfo fi = new System.IO.FileInfo(file);
                if (fi.CreationTime < DateTime.Now.AddDays(-1 * Program.ProjectCashLogDays))
                    fi.Delete();
            }
        }
        catch (Exception ex)
        {
            // Errors are sent through the signal server when it runs, otherwise appended to
            // Program.ConsoleScreen; none are thrown to the caller.
            if (Program.SignalSer.IsStarted)
                Program.SignalSer.SendFromServer("AlarmsLogTofile Error : " + ex.Message);
            else
                Program.ConsoleScreen += "AlarmsLogTofile Error : " + ex.Message + Environment.NewLine;
        }
    }
    /// <summary>
    /// Works like the private overload, but writes into FolderName under RootDirectoryforData and
    /// puts filePrefix before the date, so several logs can share the hourly scheme in their own
    /// folders.
    /// </summary>
    public static void EventsLogTofile(String TextToAdd, string FolderName, string filePrefix = "")
    {
        string FileNameDate = RootDirectoryforData + FolderName + "/" + filePrefix + DateTime.Now.Date.ToString("yyyy - MM - dd ") + "-" + DateTime.Now.Hour.ToString() + ".log";
        if (!Directory.Exists(RootDirectoryforData + FolderName)) Directory.CreateDirectory(RootDirectoryforData + FolderName);
        TextToAdd = TextToAdd + "\r\n";
        try
        {
            if (File.Exists(FileNameDate))
            {
                File.AppendAllText(FileNameDate, TextToAdd);
            }
            else
            {
                File.WriteAllText(FileNameDate, TextToAdd);
            }

            //remove old files
            string[] files = Directory.GetFiles(RootDirectoryforData + FolderName + "/");
            foreach (var file in files)
            {
                System.IO.FileInfo fi = new System.IO.FileInfo(file);
                // Age is judged by creation time, so a file that is still being appended to counts
                // from when it was first created.
                if (fi.CreationTime < DateTime.Now.AddDays(-1 * Program.ProjectCashLogDays))
                    fi.Delete();
            }
        }
        catch (Exception ex)
        {
            if (Program.SignalSer.IsStarted)
                Program.SignalSer.SendFromServer("EventsLogTofile Error : " + ex.Message);
            else
                Program.ConsoleScreen += "EventsLogTofile Error : " + ex.Message + Environment.NewLine;
        }
    }
    /// <summary>
    /// Each call increments Program.systemtotalerrors first, even when the write then fails, so the
    /// counter tracks calls rather than saved lines.
    /// </summary>
    public static void TerminalLogTofile(String TextToAdd)
    {
        Program.systemtotalerrors++;
        // Unlike the event logs, the day here is unpadded: the 5th at 14:00 gives '... -
        // 5-14.log', while the year and month keep their padded, spaced form.
        string FileNameDate = RootDirectoryforData + "TerminalLog/" + DateTime.Now.Date.ToString("yyyy - MM - ") + DateTime.Now.Day.ToString() + "-" + DateTime.Now.Hour.ToString() + ".log";
        if (!Directory.Exists(RootDirectoryforData + "TerminalLog")) Directory.CreateDirectory(RootDirectoryforData + "TerminalLog");
        // Each line starts with the local time in the current culture's default format.
        TextToAdd = DateTime.Now.ToString() + " " + TextToAdd + "\r\n";
        try
        {
            if (File.Exists(FileNameDate))
            {
                File.AppendAllText(FileNameDate, TextToAdd);
            }
            else
            {
                File.WriteAllText(FileNameDate, TextToAdd);
            }

            //remove old files
            string[] files = Directory.GetFiles(RootDirectoryforData + "TerminalLog/");
            foreach (var file in files)
            {
                System.IO.FileInfo fi = new System.IO.FileInfo(file);
                if (fi.CreationTime < DateTime.Now.AddDays(-1 * Program.ProjectCashLogDays))
                    fi.Delete();
            }
        }
        catch (Exception ex)
        {
            if (Program.SignalSer.IsStarted)
                Program.SignalSer.SendFromServer("AlarmsLogTofile Error : " + ex.Message);
            else
                Program.ConsoleScreen += "AlarmsLogTofile Error : " + ex.Message + Environment.NewLine;
        }
    }
    public static void StartService(string serviceName, int timeoutMilliseconds) { }

    public static void StopService(string serviceName, int timeoutMilliseconds) { }

    public static void RestartService(string serviceName, int timeoutMilliseconds) { }
    #region Hardware & Software
    /// <summary>
    /// Builds JSON-shaped text for memory, CPUs, drives, motherboards and network adapters by
    /// string concatenation, writing every value, numbers included, as a quoted string.
    /// </summary>
    [Obsolete]
    public static string CheckAllHardware()
    {
        string Res = "";
        StringBuilder sb = new StringBuilder();
        try
        {
            sb.Append("{ \n");
            // Get the information about all your hardware at once
            hardwareInfo.RefreshAll();
            sb.Append("\"MemoryStatus\":{ \n");
            sb.Append("\"TotalPhysical\":\"" + hardwareInfo.MemoryStatus.TotalPhysical.ToString() + "\", \n");
            sb.Append("\"TotalVirtual\":\"" + hardwareInfo.MemoryStatus.TotalVirtual.ToString() + "\", \n");
            sb.Append("\"AvailablePhysical\":\"" + hardwareInfo.MemoryStatus.AvailablePhysical.ToString() + "\", \n");
            sb.Append("\"AvailableVirtual\":\"" + hardwareInfo.MemoryStatus.AvailableVirtual.ToString() + "\" \n");
            sb.Append("},");

            sb.Append("\"CpuList\" :[ \n");
            foreach (var item in hardwareInfo.CpuList)
            {
                sb.Append("{");
                sb.Append("\"Caption\":\"" + item.Caption + "\",\n");
                sb.Append("\"Name\":\"" + item.Name + "\",\n");
                sb.Append("\"Description\":\"" + item.Description + "\",\n");
                sb.Append("\"Manufacturer\":\"" + item.Manufacturer + "\",\n");
                sb.Append("\"ProcessorId\":\"" + item.ProcessorId + "\",\n");
                sb.Append("\"NumberOfCores\":\"" + item.NumberOfCores.ToString() + "\",\n");
                sb.Append("\"MaxClockSpeed\":\"" + item.MaxClockSpeed.ToString() + "\",\n");
                sb.Append("\"CurrentClockSpeed\":\"" + item.CurrentClockSpeed.ToString() + "\"\n");
                sb.Append("},");
            }
            // Drops the trailing comma of the last item. If the list is empty it removes the
            // newline after "[" instead, which leaves an empty array.
            sb.Length -= 1;  //to remove last comma
            sb.Append("],\n");

            sb.Append("\"DrivesList\" :[\n");
            foreach (var item in hardwareInfo.DriveList)
            {
                sb.Append("{");
                sb.Append("\"Caption\":\"" + item.Caption + "\", \n");
                sb.Append("\"Name\":\"" + item.Name + "\",\n");
                sb.Append("\"Description\":\"" + item.Description + "\",\n");
                sb.Append("\"Manufacturer\":\"" + item.Manufacturer + "\",\n");
                sb.Append("\"Model\":\"" + item.Model + "\",\n");
                sb.Append("\"SerialNumber\":\"" + item.SerialNumber + "\",\n");
                sb.Append("\"Size\":\"" + item.Size.ToString() + "\",\n");
                sb.Append("\"Partitions\":\"" + item.Partitions.ToString() + "\"\n");
                sb.Append("},");
            }
            sb.Length -= 1;  //to remove last comma
            sb.Append("],\n");

            sb.Append("\"MotherboardList\" :[\n");
            foreach (var item in hardwareInfo.MotherboardList)
            {
                sb.Append("{\n");
                sb.Append("\"Product\":\"" + item.Product + "\",\n");
                sb.Append("\"Manufacturer\":\"" + item.Manufacturer + "\",\n");
                sb.Append("\"SerialNumber\":\"" + item.SerialNumber + "\"\n");
                sb.Append("},");
            }
            sb.Length -= 1;  //to remove last comma
            sb.Append("],\n");

            sb.Append("\"NetworkAdapterList\" :[\n");
            foreach (var item in hardwareInfo.NetworkAdapterList)
            {
                sb.Append("{");
                sb.Append("\"Caption\":\"" + item.Caption + "\",\n");
                sb.Append("\"Name\":\"" + item.Name + "\",\n");
                sb.Append("\"Description\":\"" + item.Description + "\",\n");
                sb.Append("\"Manufacturer\":\"" + item.Manufacturer + "\",\n");
                sb.Append("\"AdapterType\":\"" + item.AdapterType + "\",\n");
                sb.Append("\"MACAddress\":\"" + item.MACAddress + "\",\n");
                sb.Append("\"ProductName\":\"" + item.ProductName + "\",\n");
                sb.Append("\"Speed\":\"" + item.Speed.ToString() + "\",\n");
                sb.Append("\"NetConnectionID\":\"" + item.NetConnectionID + "\",\n");
                sb.Append("\"DHCPServer\":\"" + item.DHCPServer.ToString() + "\"");
                sb.Append("},");
            }
            sb.Length -= 1;  //to remove last comma
            sb.Append("]\n");
            sb.Append("}\n");
            Res = sb.ToString();
            // Stripping runs over the whole text, so the structural characters survive but the
            // spaces and newlines added above do not; a value such as 'Intel(R) Core' comes out as
            // 'IntelRCore'.
            Res = RemoveSpecialCharacters(Res);
        }
        catch (Exception ex) { }



        // Res is assigned only after the last append, so any failure returns an empty string
        // rather than partial text.
        return Res;
    }
    #endregion Hardware & Software
    /// <summary>
    /// Returns the archive name, for example "2024-3-5-14-7.albetra" (fields unpadded), or
    /// "FileNotReady" on failure.
    /// </summary>
    public static string BackupProject()
    {
        string BaseDir = AppContext.BaseDirectory;
        string FileBaseName = DateTime.Now.Year.ToString() + "-" + DateTime.Now.Month.ToString() + "-" + DateTime.Now.Day.ToString() + "-" + DateTime.Now.Hour.ToString() + "-" + DateTime.Now.Minute.ToString();
        // The temp folder resolves against the current directory; the archive goes to Uploads,
        // which is recreated under BaseDirectory.
        string ZipFilePath = Path.Combine(BaseDir, "Uploads", FileBaseName + ".albetra");
        string TempPath = "tmppmm";
        //Uploads folder
        if (Directory.Exists(BaseDir + "Uploads")) Directory.Delete(BaseDir + "Uploads", true);
        Directory.CreateDirectory(BaseDir + "Uploads");
        //clear temp folder
        if (Directory.Exists(TempPath)) Directory.Delete(TempPath, true);
        if (File.Exists(ZipFilePath)) File.Delete(ZipFilePath);

        try
        {
            Directory.CreateDirectory(TempPath);
            //Copy folders and files to temp folder
            DirectoryCopy(BaseDir + "wwwroot", TempPath + "/wwwroot", true);

            DirectoryCopy(BaseDir + "ProfileXML", TempPath + "/ProfileXML", true);
            //copy root application files
            DirectoryCopy(BaseDir, TempPath, false);

            System.IO.Compression.ZipFile.CreateFromDirectory(TempPath, ZipFilePath);
            if (Directory.Exists(TempPath)) Directory.Delete(TempPath, true);
            return FileBaseName + ".albetra";
        }
        catch (Exception ex) { }
        return "FileNotReady";
    }
    public static string RestoreProject(string FileName)
    {
        // FileName is combined as given, matching the bare archive name that BackupProject
        // returns.
        string ZipFilePath = Path.Combine(AppContext.BaseDirectory, "Uploads", FileName);
        string TempPath = "tmprestore";
        try
        {   //clear temp folder
            if (Directory.Exists(TempPath)) Directory.Delete(TempPath, true);
            Directory.CreateDirectory(TempPath);
            //Extract file to temp path
            System.IO.Compression.ZipFile.ExtractToDirectory(ZipFilePath, TempPath);
            // The archive is deleted only after a successful extract; the extracted files stay in
            // tmprestore, relative to the current directory.
            if (File.Exists(ZipFilePath)) File.Delete(ZipFilePath);
            return "FileReady";
        }
        catch (Exception ex) { }
        return "FileNotReady";
    }
    /// <summary>
    /// A missing source folder is skipped; any other error is thrown to the caller.
    /// </summary>
    private static void DirectoryCopy(string sourceDirName, string destDirName, bool copySubDirs)
    {
        try
        {
            var dir = new DirectoryInfo(sourceDirName);
            if (!dir.Exists)
            {
                // Thrown only to reach the catch at the end, which turns a missing source into a
                // silent no-op.
                throw new DirectoryNotFoundException("Source directory does not exist or could not be found: " + sourceDirName);
            }

            // Subfolders are listed before the destination is created, so a destination inside the
            // source is not copied into itself.
            var subDirs = dir.GetDirectories();
            Directory.CreateDirectory(destDirName);

            foreach (var file in dir.GetFiles())
            {
                string targetFilePath = System.IO.Path.Combine(destDirName, file.Name);
                // Overwrite is off, so an existing target file throws an IOException, which is not
                // caught here.
                file.CopyTo(targetFilePath, false);
            }

            if (copySubDirs)
            {
                foreach (var subDir in subDirs)
                {
                    string newDestinationDir = System.IO.Path.Combine(destDirName, subDir.Name);
                    // Each recursive call has its own catch, so a subfolder that vanishes midway
                    // is skipped while its siblings are still copied.
                    DirectoryCopy(subDir.FullName, newDestinationDir, copySubDirs);
                }
            }
        }
        catch (DirectoryNotFoundException) { }
    }
    #region Utility
    /// <summary>
    /// Keeps only ASCII letters, digits and . _ : { } [ ] , and the double quote; all else,
    /// including spaces, hyphens and non-ASCII letters, is dropped, so 'Size 1,024 GB' becomes
    /// 'Size1,024GB'. A null input throws inside the try and gives "".
    /// </summary>
    public static string RemoveSpecialCharacters(this string str)
    {
        StringBuilder sb = new StringBuilder();
        try
        {
            foreach (char c in str)
            {
                if ((c >= '0' && c <= '9') || (c >= 'A' && c <= 'Z') || (c >= 'a' && c <= 'z') || c == '.' || c == '_' || c == ':' || c == '{' || c == '}' ||
                    c == '[' || c == ']' || c == ',' || c == '"')
                {
                    sb.Append(c);
                }
            }
        }
        catch (Exception ex) { }
        return sb.ToString();
    }
    /// <summary>
    /// Encodes the UTF-16 little-endian bytes as two uppercase hex digits each, so every char gives
    /// four digits: 'Hi' becomes 48006900.
    /// </summary>
    public static string StringToHexString(String str)
    {
        StringBuilder hexNumbers = new StringBuilder();
        byte[] ba = Encoding.Unicode.GetBytes(str);
        foreach (byte b in ba)
        {
            hexNumbers.Append(b.ToString("X2"));
        }
        return hexNumbers.ToString();
    }
    #endregion
    #region SerialConnect

    #endregion
    #region XML
    private static void OnConnectedComplete(bool success) { }
    /// <summary>
    /// Creates the file with an empty root only when it is missing; an existing file is left alone,
    /// even one with another root name. The parameter hides the xmlroot field.
    /// </summary>
    public static void XMLCreate(string xmlroot = "ProjectDetails")
    {
        try
        {
            if (!File.Exists(XMLPath))
            {
                XmlTextWriter Writer = new XmlTextWriter(XMLPath, Encoding.UTF8);
                Writer.WriteStartDocument();
                Writer.WriteStartElement(xmlroot);
                Writer.WriteEndElement();
                Writer.Close();
            }
        }
        catch (Exception ex) { };
    }
    /// <summary>
    /// Appends a new Node carrying the attribute, with one Element child holding ElementValue,
    /// under the root. Duplicates are not checked, and the readers use the first match in document
    /// order. If the file is missing, opening it throws and nothing is written.
    /// </summary>
    public static void XMLInsert(string Node, string Attribute, string AttributeValue, string Element, string ElementValue)
    {
        try
        {
            XmlDocument doc = new XmlDocument();
            using (FileStream f = new FileStream(XMLPath, FileMode.Open))
                doc.Load(f);
            XmlElement Child1 = doc.CreateElement(Node);
            Child1.SetAttribute(Attribute, AttributeValue);
            XmlElement Child2 = doc.CreateElement(Element);
            XmlText Child2Txt = doc.CreateTextNode(ElementValue);
            Child2.AppendChild(Child2Txt);
            Child1.AppendChild(Child2);
            doc.DocumentElement.AppendChild(Child1);
            doc.Save(XMLPath);
        }
        catch (Exception ex) { };
    }
    /// <summary>
    /// Update-or-insert keyed on Node plus attribute value. The first matching Node anywhere in the
    /// document gets its Element text replaced, or a new Element if it has none; with no match, a
    /// new Node is appended to the root. An empty NewAttributeValue leaves the key unchanged.
    /// </summary>
    public static void XMLUpdate(string Node, string Attribute, string AttributeValue, string NewAttributeValue, string Element, string ElementValue)
    {
        bool justCreate = true;
        // Creating a missing file and opening the stream both happen outside the try, so errors in
        // either reach the caller.
        if (!File.Exists(XMLPath))
        {
            XmlTextWriter Writer = new XmlTextWriter(XMLPath, Encoding.UTF8);
            Writer.WriteStartDocument();
            Writer.WriteStartElement(xmlroot);
            Writer.WriteEndElement();
            Writer.Close();
        }
        var doc = new XmlDocument();
        FileStream f = new FileStream(XMLPath, FileMode.Open);
        try
        {
            using (f)
                doc.Load(f);
            XmlNodeList nl = doc.GetElementsByTagName(Node);
            for (int i = 0; i < nl.Count; ++i)
            {
                XmlElement nodeElement = (XmlElement)nl[i];
                // The first Element inside this Node, null if it has none.
                XmlElement valueElement = (XmlElement)nodeElement.GetElementsByTagName(Element)[0];
                // GetAttribute returns an empty string for a missing attribute, so an empty
                // AttributeValue matches Nodes that lack it.
                if (nodeElement.GetAttribute(Attribute) == AttributeValue)
                {
                    justCreate = false;
                    if (NewAttributeValue != "") nodeElement.SetAttribute(Attribute, NewAttributeValue);
                    if (valueElement == null)
                    {
                        XmlElement Child2 = doc.CreateElement(Element);
                        XmlText Child2Txt = doc.CreateTextNode(ElementValue);
                        Child2.AppendChild(Child2Txt);
                        nodeElement.AppendChild(Child2);
                        // Appending a node that is already in the tree moves it, so the updated
                        // Node ends up as the root's last child.
                        doc.DocumentElement.AppendChild(nodeElement);
                    }
                    else
                    {
                        valueElement.InnerText = ElementValue;
                    }
                    break;
                }
            }
            //create
            if (justCreate)
            {
                XmlElement Child1 = doc.CreateElement(Node);
                Child1.SetAttribute(Attribute, AttributeValue);
                XmlElement Child2 = doc.CreateElement(Element);
                XmlText Child2Txt = doc.CreateTextNode(ElementValue);
                Child2.AppendChild(Child2Txt);
                Child1.AppendChild(Child2);
                doc.DocumentElement.AppendChild(Child1);
            }
            doc.Save(XMLPath);
        }
        catch (Exception ex) { }
    }
    public static string XMLRead(string Node, string Attribute, string AttributeValue, string Element)
    {
        try
        {
            // The file is read from disk on every call; nothing is cached between the helpers.
            XmlDocument doc = new XmlDocument();
            using (FileStream f = new FileStream(XMLPath, FileMode.Open))
                doc.Load(f);
            string ElementValue = "";
            XmlNodeList nl = doc.GetElementsByTagName(Node);
            for (int i = 0; i < nl.Count; ++i)
            {
                XmlElement nodeElement = (XmlElement)nl[i];
                // Same pairing as in XMLUpdate. Returns "" if no Node matches and null if the
                // matching Node has no Element or reading throws.
                XmlElement valueElement = (XmlElement)nodeElement.GetElementsByTagName(Element)[0];
                if (nodeElement.GetAttribute(Attribute) == AttributeValue)
                {
                    ElementValue = valueElement.InnerText;
                    break;
                }
            }
            return ElementValue;
        }
        catch (Exception ex) { };
        return null;
    }
    public static void XMLDelete(string Node, string Attribute, string AttributeValue)
    {
        try
        {
            XmlDocument doc = new XmlDocument();
            using (FileStream f = new FileStream(XMLPath, FileMode.Open))
                doc.Load(f);
            XmlNodeList nl = doc.GetElementsByTagName(Node);
            // The NodeList is live and shrinks with each removal, so it is walked from the end;
            // only children of the root can be removed.
            for (int i = nl.Count - 1; i >= 0; --i)
            {
                XmlElement nodeElement = (XmlElement)nl[i];
                if (nodeElement.GetAttribute(Attribute) == AttributeValue)
                {
                    // RemoveChild throws for a match nested below the root; the catch then skips
                    // Save, so none of the removals reach the file.
                    doc.DocumentElement.RemoveChild(nodeElement);
                }
            }
            doc.Save(XMLPath);
        }
        catch (Exception ex) { };
    }

    #endregion XML
    #region Save and load
    /// <summary>
    /// The serializer is built for T, and Obj has to be something it can write as T. StreamWriter
    /// replaces any existing file. Serialization errors are not caught, and the return value only
    /// reports whether the file exists afterwards.
    /// </summary>
    public static bool SerializationSave<T>(string FileName, object Obj)
    {
        XmlSerializer xSerial = new XmlSerializer(typeof(T));
        using (TextWriter writer = new StreamWriter(FileName))
        {
            xSerial.Serialize(writer, Obj);
        }
        if (File.Exists(FileName))
            return true;
        else
            return false;
    }

    /// <summary>
    /// Returns default(T), which is null for reference types, when the file is missing. Content
    /// that does not fit T throws InvalidOperationException to the caller.
    /// </summary>
    public static T SerializationLoad<T>(string FileName)
    {
        if (File.Exists(FileName))
        {
            XmlSerializer xSerial = new XmlSerializer(typeof(T));
            using (var reader = new StreamReader(FileName))
            {
                return (T)xSerial.Deserialize(reader);
            }
        }
        else
        {
            return default(T);
        }
    }

    #endregion

}
