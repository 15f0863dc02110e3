// Stand-in for the Hardware.Info NuGet package, which the registry here does not serve. It holds
// only the members that RenviLix reads, filled from this machine's /proc, /sys and network
// interfaces; a value the machine does not offer stays empty or 0.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;

namespace Hardware.Info;

public class MemoryStatus
{
    public ulong TotalPhysical { get; set; }
    public ulong TotalVirtual { get; set; }
    public ulong AvailablePhysical { get; set; }
    public ulong AvailableVirtual { get; set; }
}

public class CPU
{
    public string Caption { get; set; } = "";
    public string Name { get; set; } = "";
    public string Description { get; set; } = "";
    public string Manufacturer { get; set; } = "";
    public string ProcessorId { get; set; } = "";
    public uint NumberOfCores { get; set; }
    public uint MaxClockSpeed { get; set; }
    public uint CurrentClockSpeed { get; set; }
}

public class Drive
{
    public string Caption { get; set; } = "";
    public string Name { get; set; } = "";
    public string Description { get; set; } = "";
    public string Manufacturer { get; set; } = "";
    public string Model { get; set; } = "";
    public string SerialNumber { get; set; } = "";
    public ulong Size { get; set; }
    public uint Partitions { get; set; }
}

public class Motherboard
{
    public string Product { get; set; } = "";
    public string Manufacturer { get; set; } = "";
    public string SerialNumber { get; set; } = "";
}

public class NetworkAdapter
{
    public string Caption { get; set; } = "";
    public string Name { get; set; } = "";
    public string Description { get; set; } = "";
    public string Manufacturer { get; set; } = "";
    public string AdapterType { get; set; } = "";
    public string MACAddress { get; set; } = "";
    public string ProductName { get; set; } = "";
    public ulong Speed { get; set; }
    public string NetConnectionID { get; set; } = "";
    public IPAddress DHCPServer { get; set; } = IPAddress.None;
}

public class HardwareInfo
{
    public MemoryStatus MemoryStatus { get; private set; } = new MemoryStatus();
    public List<CPU> CpuList { get; private set; } = new List<CPU>();
    public List<Drive> DriveList { get; private set; } = new List<Drive>();
    public List<Motherboard> MotherboardList { get; private set; } = new List<Motherboard>();
    public List<NetworkAdapter> NetworkAdapterList { get; private set; } = new List<NetworkAdapter>();

    /// <summary>
    /// The public Hardware.Info package also fills these lists on Windows and macOS. This stub
    /// reads only the Linux /proc and /sys files, so on any other system the reads give "", memory
    /// stays 0, and the CPU, drive and motherboard lists come back empty; only the network adapters
    /// are filled, from .NET.
    /// </summary>
    public void RefreshAll()
    {
        var memory = Fields(Read("/proc/meminfo"));
        MemoryStatus = new MemoryStatus
        {
            TotalPhysical = Bytes(memory, "MemTotal"),
            AvailablePhysical = Bytes(memory, "MemAvailable"),
            TotalVirtual = Bytes(memory, "MemTotal") + Bytes(memory, "SwapTotal"),
            AvailableVirtual = Bytes(memory, "MemAvailable") + Bytes(memory, "SwapFree")
        };

        // /proc/cpuinfo has a block per logical processor; one CPU per physical package.
        CpuList = Read("/proc/cpuinfo").Split(new[] { "\n\n" }, StringSplitOptions.RemoveEmptyEntries)
            .Select(Fields).GroupBy(f => Get(f, "physical id")).Select(package =>
            {
                var f = package.First();
                double.TryParse(Get(f, "cpu MHz"), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out double mhz);
                uint.TryParse(Get(f, "cpu cores"), out uint cores);
                uint.TryParse(Read("/sys/devices/system/cpu/cpu" + Get(f, "processor") + "/cpufreq/cpuinfo_max_freq"), out uint maxKHz);
                // x86 names the family, model and stepping; ARM the implementer, part and revision.
                string family = string.Join(" ", new[] { "cpu family", "model", "stepping", "CPU implementer", "CPU part", "CPU revision" }
                    .Where(f.ContainsKey).Select(key => key + " " + f[key]));
                return new CPU
                {
                    Caption = family,
                    Description = family,
                    Name = Get(f, "model name"),
                    Manufacturer = Get(f, "vendor_id") + Get(f, "CPU implementer"),
                    NumberOfCores = cores > 0 ? cores : (uint)package.Count(),
                    CurrentClockSpeed = (uint)mhz,
                    MaxClockSpeed = maxKHz / 1000
                };
            }).ToList();

        // Block devices backed by a device; loop, ram and mapper devices have none.
        DriveList = (Directory.Exists("/sys/block") ? Directory.GetDirectories("/sys/block") : new string[0])
            .Where(dir => Directory.Exists(dir + "/device")).Select(dir =>
            {
                string name = Path.GetFileName(dir);
                ulong.TryParse(Read(dir + "/size"), out ulong sectors);
                return new Drive
                {
                    Caption = Read(dir + "/device/model"),
                    Name = "/dev/" + name,
                    Manufacturer = Read(dir + "/device/vendor"),
                    Model = Read(dir + "/device/model"),
                    SerialNumber = Read(dir + "/device/serial"),
                    Size = sectors * 512,
                    Partitions = (uint)Directory.GetDirectories(dir, name + "*").Length
                };
            }).ToList();

        MotherboardList = new List<Motherboard>();
        if (Directory.Exists("/sys/class/dmi/id"))
            MotherboardList.Add(new Motherboard
            {
                Product = Read("/sys/class/dmi/id/board_name"),
                Manufacturer = Read("/sys/class/dmi/id/board_vendor"),
                SerialNumber = Read("/sys/class/dmi/id/board_serial")
            });

        NetworkAdapterList = NetworkInterface.GetAllNetworkInterfaces().Select(adapter => new NetworkAdapter
        {
            Caption = adapter.Description,
            Name = adapter.Name,
            Description = adapter.Description,
            AdapterType = adapter.NetworkInterfaceType.ToString(),
            MACAddress = adapter.GetPhysicalAddress().ToString(),
            Speed = (ulong)Math.Max(0, adapter.Speed),
            NetConnectionID = adapter.Name,
            DHCPServer = adapter.GetIPProperties().DhcpServerAddresses.FirstOrDefault() ?? IPAddress.None
        }).ToList();
    }

    // A file that is missing or not readable (board_serial needs root) reads as "".
    static string Read(string path)
    {
        try { return File.ReadAllText(path).Trim(); }
        catch (Exception) { return ""; }
    }

    // The "key : value" lines of /proc/meminfo and /proc/cpuinfo.
    static Dictionary<string, string> Fields(string text)
    {
        var fields = new Dictionary<string, string>();
        foreach (string line in text.Split('\n'))
        {
            int colon = line.IndexOf(':');
            if (colon > 0) fields[line.Substring(0, colon).Trim()] = line.Substring(colon + 1).Trim();
        }
        return fields;
    }

    static string Get(Dictionary<string, string> fields, string key) => fields.TryGetValue(key, out string value) ? value : "";

    static ulong Bytes(Dictionary<string, string> fields, string key) => ulong.TryParse(Get(fields, key).Split(' ')[0], out ulong kB) ? kB * 1024 : 0;
}
