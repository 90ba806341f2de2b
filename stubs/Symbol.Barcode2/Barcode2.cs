// Stand-in for Symbol.Barcode2, the barcode reader SDK of the terminal (a device that is not here).
// It holds only what DradeZa.Scanner calls. There is no reader: Barcode2.Trigger plays the part of
// the device's trigger and hands a code to every reader that Scan() armed and nothing cancelled.
using System;
using System.Collections.Generic;

namespace Symbol.Barcode2
{
    public enum Results { SUCCESS, CANCELED, ENODATA }

    public enum TRIGGERMODES { HARD, SOFT }

    public enum READER_TYPES { READER_TYPE_IMAGER, READER_TYPE_LASER }

    public enum AIM_TYPE { AIM_TYPE_TRIGGER }

    public class StatusData { }

    public class ScanData
    {
        public Results Result;
        public string Text;
    }

    public class ScanDataCollection
    {
        private readonly ScanData first;

        public ScanDataCollection(ScanData first) { this.first = first; }

        public ScanData GetFirst { get { return first; } }
    }

    public class AimSpecific
    {
        public AIM_TYPE AimType;
    }

    public class ReaderSpecific
    {
        public AimSpecific ImagerSpecific = new AimSpecific();
        public AimSpecific LaserSpecific = new AimSpecific();
    }

    public class Reader
    {
        public READER_TYPES ReaderType = READER_TYPES.READER_TYPE_IMAGER;
        public ReaderSpecific ReaderSpecific = new ReaderSpecific();

        public void Set() { }
    }

    public class Config
    {
        public Reader Reader = new Reader();
        public TRIGGERMODES TriggerMode;
        public int ScanDataSize;
    }

    public class Barcode2 : IDisposable
    {
        private static readonly List<Barcode2> armed = new List<Barcode2>();

        public delegate void OnScanHandler(ScanDataCollection scanDataCollection);
        public delegate void OnStatusHandler(StatusData statusData);

        public event OnScanHandler OnScan;
        public event OnStatusHandler OnStatus;

        public Config Config = new Config();

        private bool disposed;

        /// <summary>Arms the reader for one read.</summary>
        public void Scan()
        {
            if (disposed) throw new ObjectDisposedException("Barcode2");
            lock (armed) { if (!armed.Contains(this)) armed.Add(this); }
            OnStatus?.Invoke(new StatusData());
        }

        public void ScanCancel()
        {
            lock (armed) { armed.Remove(this); }
        }

        public void Dispose()
        {
            ScanCancel();
            disposed = true;
        }

        /// <summary>
        /// The device trigger: each armed reader delivers one read through OnScan and is disarmed
        /// until Scan() is called again.
        /// </summary>
        public static void Trigger(string text, Results result = Results.SUCCESS)
        {
            List<Barcode2> readers;
            lock (armed) { readers = new List<Barcode2>(armed); armed.Clear(); }
            foreach (var reader in readers)
            {
                reader.OnScan?.Invoke(new ScanDataCollection(new ScanData { Result = result, Text = text }));
            }
        }
    }
}
