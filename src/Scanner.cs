/*
 * Wraps a Symbol Barcode2 reader so the rest of the program gets scan results as events instead of
 * talking to the device API. The constructor registers the device handlers, sets the aim type for
 * imager or laser readers, applies the trigger mode and data size, and commits the settings. One
 * Start call arms a read. The scan handler re-arms the reader after each success, cancel or
 * no-data result, so reading continues until Stop or Terminate. Device exceptions are caught and
 * reported through OnError rather than thrown to the caller.
 */
using System;

namespace DradeZa
{
    public class Scanner
    {
        public delegate void OnErrorHandler(Exception ex);
        public event OnErrorHandler OnError;

        public delegate void OnScanCodeHandler(string code);
        public event OnScanCodeHandler OnScanCode;

        public delegate void OnScanDataCollectionHandler(Symbol.Barcode2.ScanDataCollection scanDataCollection);
        public event OnScanDataCollectionHandler OnScanCollection;

        public delegate void OnStatusHandler(Symbol.Barcode2.StatusData statusData);
        public event OnStatusHandler OnStatus;

        private Symbol.Barcode2.TRIGGERMODES _triggerMode;
        public Symbol.Barcode2.TRIGGERMODES TriggerMode
        {
            get => _triggerMode;
            // After Terminate the reader is null, so the setter only stores the value and the
            // device is not touched.
            set
            {
                _triggerMode = value;
                if (_barcode2 != null) _barcode2.Config.TriggerMode = value;
            }
        }

        /// <summary>
        /// Created with the object and set to null only by Terminate; every public method checks
        /// for null first and does nothing once the reader is gone.
        /// </summary>
        private Symbol.Barcode2.Barcode2 _barcode2 = new Symbol.Barcode2.Barcode2();

        public Scanner()
        {
            // Configuration happens in the constructor with TriggerMode at its default; setting the
            // property later reconfigures the reader.
            InitScanner();
        }

        private void InitScanner()
        {
            try
            {
                // Handlers are attached before configuration, so status changes raised while the
                // settings are applied already reach OnStatus.
                _barcode2.OnScan += new Symbol.Barcode2.Barcode2.OnScanHandler(_barcode2_OnScan);
                _barcode2.OnStatus += new Symbol.Barcode2.Barcode2.OnStatusHandler(delegate (Symbol.Barcode2.StatusData statusData)
                {
                    OnStatus?.Invoke(statusData);
                });

                // Only imager and laser readers get trigger aiming; any other reader type keeps
                // its own aim setting.
                switch (_barcode2.Config.Reader.ReaderType)
                {
                    case Symbol.Barcode2.READER_TYPES.READER_TYPE_IMAGER:
                        _barcode2.Config.Reader.ReaderSpecific.ImagerSpecific.AimType = Symbol.Barcode2.AIM_TYPE.AIM_TYPE_TRIGGER;
                        break;

                    case Symbol.Barcode2.READER_TYPES.READER_TYPE_LASER:
                        _barcode2.Config.Reader.ReaderSpecific.LaserSpecific.AimType = Symbol.Barcode2.AIM_TYPE.AIM_TYPE_TRIGGER;
                        break;
                }

                _barcode2.Config.TriggerMode = TriggerMode;
                _barcode2.Config.ScanDataSize = 7905;
                // Set commits the reader settings made above. If any step in this block throws,
                // the error goes to OnError and the Scanner is still constructed, possibly only
                // partly configured.
                _barcode2.Config.Reader.Set();
            }
            catch (Exception ex)
            {
                OnError?.Invoke(ex);
            }
        }

        /// <summary>
        /// The raw collection is passed out before anything else happens, but only its first entry
        /// is examined here.
        /// </summary>
        private void _barcode2_OnScan(Symbol.Barcode2.ScanDataCollection scanDataCollection)
        {
            OnScanCollection?.Invoke(scanDataCollection);
            Symbol.Barcode2.ScanData aScanData = scanDataCollection.GetFirst;
            Symbol.Barcode2.Results res = aScanData.Result;

            switch (res)
            {
                // Any result other than these three leaves the reader unarmed until Start is
                // called again.
                case Symbol.Barcode2.Results.ENODATA:
                    Stop();
                    Start();
                    break;
                case Symbol.Barcode2.Results.CANCELED:
                    Start();
                    break;
                case Symbol.Barcode2.Results.SUCCESS:
                    OnScanCode?.Invoke(aScanData.Text);
                    Start();
                    break;
            }

        }

        /// <summary>
        /// If Dispose throws, the field is not cleared, so a later Terminate call runs again; after
        /// a successful run, Start, Stop and Terminate return at once.
        /// </summary>
        public void Terminate()
        {
            if (_barcode2 == null) return;

            try
            {
                Stop();
                _barcode2.Dispose();
                _barcode2 = null;
            }
            catch (Exception ex)
            {
                OnError?.Invoke(ex);
            }
        }

        /// <summary>
        /// Each Scan call arms one read; continuous reading comes from _barcode2_OnScan calling
        /// Start again.
        /// </summary>
        public void Start()
        {
            if (_barcode2 == null) return;

            try
            {
                _barcode2.Scan();
            }
            catch (Exception ex)
            {
                OnError?.Invoke(ex);
            }
        }

        public void Stop()
        {
            if (_barcode2 == null) return;

            try
            {
                _barcode2.ScanCancel();
            }
            catch (Exception ex)
            {
                OnError?.Invoke(ex);
            }
        }
    }
}
