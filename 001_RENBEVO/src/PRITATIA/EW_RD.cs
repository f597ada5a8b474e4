/*
 * Wraps a native passport-reader library through P/Invoke as static helpers. Reader names go in as
 * null-terminated ASCII byte arrays, and results come back in caller-allocated buffers that are
 * decoded into strings. InitializeCallback registers three managed callbacks with the library.
 * Each callback asks the library for the current reader name and passes the event on to the main
 * form and, when the webpage is online, to the ID card service. Most query wrappers store their
 * native return code in a public static field that callers read after the call.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;

namespace PRITATIA
{
    class EW_RD
    {
        const string _ReadPassportLib_DLL_ = "ElyMRTDCom.dll";

        /// <summary>
        /// Each field holds the last code from its wrapper and is overwritten on every call.
        /// getPPSoftwareinfo and GetPPReaderInfo always store success because their native calls
        /// return nothing.
        /// </summary>
        public static int _getPPSoftwareinfoRetcode;
        public static int _getcomRetcode; 
        public static int _ReadMrzRetCode;
        public static int _GetPPReaderInfoRetCode;
        public static int _getRidRetCode;

        /// <summary>
        /// The delegates are kept in static fields so the garbage collector cannot reclaim them
        /// while native code still holds their function pointers. Without this, a later card event
        /// could call into freed memory.
        /// </summary>
        private static Callback_Card_Enter cardEnterCallback;
        private static Callback_Card_Enter cardLeaveCallback;
        private static Callback_Passport_autoSelect autoSelectCallback;

        /// <summary>
        /// Callbacks take no arguments, so each handler must fetch the reader name separately
        /// through ReaderNamepass.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        private delegate void Callback_Card_Enter();

        [DllImport(_ReadPassportLib_DLL_, CallingConvention = CallingConvention.Cdecl)]
        private static extern void setCardEnterCallback([MarshalAs(UnmanagedType.FunctionPtr)] Callback_Card_Enter cbCardEnter);

        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        private delegate void Callback_Card_Leave();

        [DllImport(_ReadPassportLib_DLL_, CallingConvention = CallingConvention.Cdecl)]
        private static extern void setCardLeaveCallback([MarshalAs(UnmanagedType.FunctionPtr)] Callback_Card_Enter cbCardLeave);

        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        private delegate void Callback_Passport_autoSelect();

        [DllImport(_ReadPassportLib_DLL_, CallingConvention = CallingConvention.Cdecl)]
        private static extern void setAutoPPSelectCallback([MarshalAs(UnmanagedType.FunctionPtr)] Callback_Passport_autoSelect PPAuto_Select);






        /// <summary>
        /// Text arguments are passed as raw byte arrays, so the caller supplies the encoding and
        /// terminator. The wrappers below use ASCII with a trailing null.
        /// </summary>
        [DllImport("ElyMRTDCom.dll", CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int ely_openChecklicLib(Byte[] pathLicense);
        [DllImport("ElyMRTDCom.dll", CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void ely_initLicensePath(Byte[] pathLicense);
        [DllImport("ElyMRTDCom.dll", CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int ely_CloseChecklicLib();
        [DllImport("ElyMRTDCom.dll", CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]   
        public static extern void ely_getSoftwareinfo([Out] Byte[] data);
        [DllImport("ElyMRTDCom.dll", CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void ReaderNamepass([Out] Byte[] reader,out int len);
        [DllImport("ElyMRTDCom.dll", CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void ely_getPartNumber([Out] Byte[] PartNum, out int len);
        [DllImport("ElyMRTDCom.dll", CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int CheckCardpresent();
        [DllImport("ElyMRTDCom.dll", CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int ely_ReOpenport(bool setOpenport);
        
        [DllImport("ElyMRTDCom.dll", CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void ely_setAutoReadPassport(bool AutoReadPP);

        [DllImport("ElyMRTDCom.dll", CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void ely_SetActivePresence();

        /// <summary>
        /// The private imports are reached only through the public wrappers below, which build the
        /// null-terminated names and decode the buffers.
        /// </summary>
        [DllImport("ElyMRTDCom.dll", CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        private static extern int ely_getComPortList_ELY([Out] Byte[] ReaderList);
        [DllImport("ElyMRTDCom.dll", CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        private static extern int ely_ReadMrz(Byte[] portname, [Out] Byte[] MRZ, out int MRZLen);
        [DllImport("ElyMRTDCom.dll", CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        private static extern int ely_getRidPW(Byte[] Readername, [Out] Byte[] ridData);
        [DllImport("ElyMRTDCom.dll", CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        private static extern void ely_PPReaderInfo(Byte[] portname, Byte[] fwCTL, [Out] Byte[] PPRinfo);
        [DllImport("ElyMRTDCom.dll", CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 ely_selectPPReader(Byte[] portname);


        /// <summary>
        /// Each lambda is stored in its static field before it is registered, so the pointer handed
        /// to native code stays reachable for the life of the process.
        /// </summary>
        public static void InitializeCallback()
        {
            cardEnterCallback = () =>
            {
                byte[] rDatap = new byte[1024];
                int rDatalen = 0;
                ReaderNamepass(rDatap, out rDatalen);
                string readerName = System.Text.Encoding.UTF8.GetString(rDatap, 0, rDatalen);
                // The detected reader becomes the COM combo box text before the form and service
                // are notified.
                OBNENO.virtualUI.comboBoxComPort_Text = readerName;
                if (RENBEVO.GL_SCR.WebpageOnline)
                {
                    RENBEVO.GL_SCR.gl_serviceIDCard.onAutoSelectPPReader(readerName);
                    RENBEVO.GL_SCR.gl_serviceIDCard.OnPassStatus(readerName, (int)EW_RD_ERR_DESCRIPTION.ELY_APPLICATION_E_PPRESENT);
                }
                RENBEVO.GL_SCR.formMain.passport_Present(readerName);
                // An automatic read starts only after the form has been told the passport is
                // present, and only when the auto-read flag is set.
                if (OBNENO.virtualUI.AutoPassportRead_flag)
                {
                    RENBEVO.GL_SCR.gl_serviceIDCard.onAutoReadPassport(readerName);
                }
            };
            setCardEnterCallback(cardEnterCallback);
            // Mirrors the enter handler with absent status, but leaves the combo box text
            // unchanged and starts no read.
            cardLeaveCallback = () =>
            {
                byte[] rDatap = new byte[1024];
                int rDatalen = 0;
                ReaderNamepass(rDatap, out rDatalen);
                string readerName = System.Text.Encoding.UTF8.GetString(rDatap, 0, rDatalen);
                if (RENBEVO.GL_SCR.WebpageOnline)
                {
                    RENBEVO.GL_SCR.gl_serviceIDCard.onAutoSelectPPReader_CardLeave(readerName);
                    RENBEVO.GL_SCR.gl_serviceIDCard.OnPassStatus(readerName, (int)EW_RD_ERR_DESCRIPTION.ELY_APPLICATION_E_PABSENT);
                }
                RENBEVO.GL_SCR.formMain.passport_Leave(readerName);
            };
            setCardLeaveCallback(cardLeaveCallback);

            // Auto-select notifies only the main form, not the web service.
            autoSelectCallback = () =>
            {
                byte[] rDatap = new byte[1024];
                int rDatalen = 0;
                ReaderNamepass(rDatap, out rDatalen);
                string readerName = System.Text.Encoding.UTF8.GetString(rDatap, 0, rDatalen);
                RENBEVO.GL_SCR.formMain.passport_AutoSelect(readerName);
            };
            setAutoPPSelectCallback(autoSelectCallback);
        }
        /// <summary>
        /// Scans to the first zero byte, decodes the whole buffer with code page 874, then cuts the
        /// string to that count. This works because the code page is single-byte. For example,
        /// bytes 'A','B',0 give i=2 and the result "AB". A buffer with no zero byte throws
        /// IndexOutOfRangeException.
        /// </summary>
        static String ByteToString(Byte[] b)
        {
            Encoding enc = Encoding.GetEncoding(874);
            int i = 0;
            while (b[i] != 0)
            {
                i++;
            }
            String h = enc.GetString(b);
            h = h.Substring(0, i);
            return h;
        }
        /// <summary>
        /// Same zero-terminated decoding as ByteToString, but using ASCII.
        /// </summary>
        public static String AsciiToString(Byte[] b)
        {
            Encoding enc = Encoding.ASCII;
            int i = 0;
            while (b[i] != 0)
            {
                i++;
            }
            String h = enc.GetString(b);
            h = h.Substring(0, i);
            return h;
        }
        public static String getPPSoftwareinfo()
        {
            Byte[] rDatap = new Byte[1024];
            ely_getSoftwareinfo(rDatap);
            // The native call has no return value, so success is recorded unconditionally.
            _getPPSoftwareinfoRetcode = (int)EW_RD_ERR_DESCRIPTION.ELY_SUCCESS;
            return ByteToString(rDatap);            
        }
        /// <summary>
        /// The native list is semicolon-separated. For example, "COM3;COM4" yields two entries. An
        /// empty buffer splits into a single "" entry, which is turned into null so callers can
        /// test for no readers.
        /// </summary>
        public static string[] getComPortList()
        {
            string[] Productslist = null;
            byte[] dataComPortList = new byte[1024];
            // The return code is stored, but the buffer is parsed whatever that code is.
            _getcomRetcode = ely_getComPortList_ELY(dataComPortList);
            Productslist = AsciiToString(dataComPortList).Split(';');
            if (Productslist.Length == 1 && Productslist[0] == "")
            {
                Productslist = null;
            }
            return Productslist;
        }
        /// <summary>
        /// Retries up to 30 times with no delay until a call returns 0 and produces non-empty text.
        /// If every attempt fails, the result is "". _ReadMrzRetCode keeps only the last attempt's
        /// code.
        /// </summary>
        public static string ReadMRZ(string Readername)
        {
            string RetMrz = string.Empty;
            int DatamrzLen = 0;
            byte[] DatMrz = new byte[1024];
            int doWhile_cnt = 0;
            do
            {
                _ReadMrzRetCode = ely_ReadMrz(Encoding.ASCII.GetBytes(Readername.ToString() + "\0"), DatMrz, out DatamrzLen);
                if (_ReadMrzRetCode == 0)
                {
                    // Each carriage return becomes CRLF, so the MRZ lines display separately in
                    // Windows text controls.
                    RetMrz = Encoding.UTF8.GetString(DatMrz, 0, DatamrzLen).Replace("\r", "\r\n");
                }
                doWhile_cnt++;
            } while (RetMrz == "" && doWhile_cnt < 30);
            // The counter shows how many attempts were made, from 1 to 30.
            if(RENBEVO.GL_SCR.debugFlag) System.Console.WriteLine(string.Format("Do while :{0}", doWhile_cnt));
            if(RENBEVO.GL_SCR.debugFlag) System.Console.WriteLine("MRZData :" + RetMrz);
            return RetMrz;
        }

        /// <summary>
        /// The native result is returned directly and is not stored in any return-code field.
        /// </summary>
        public static Int32 SelectPassPortReader(string Readername)
        {
            return ely_selectPPReader(Encoding.ASCII.GetBytes(Readername.ToString() + "\0"));
        }
        /// <summary>
        /// fwInfo here holds a CCID reader name taken from the combo box. A multi-slot GARSAVO
        /// reader contributes its firmware manufacturer string as fwCTL; any other reader leaves
        /// fwCTL empty.
        /// </summary>
        public static string GetPPReaderInfo(string Readername)
        {
            string fwInfo = string.Empty;
            string fwCTL = string.Empty;

            // With no reader selected, the combo list is only refreshed. fwInfo stays empty, so
            // the native call receives an empty fwCTL.
            if (OBNENO.virtualUI.comboBoxCcidReaders_Text.Equals(""))
                RENBEVO.GL_SCR.GarsaVo.UpdateComboBoxCcidReaders();
            else
            {
                // If the selected reader is no longer among the connected smart-card readers, the
                // first combo entry is used instead.
                fwInfo = RENBEVO.GL_SCR.GarsaVo.GetScardReaders().Contains(OBNENO.virtualUI.comboBoxCcidReaders_Text) ?
                  OBNENO.virtualUI.comboBoxCcidReaders_Text : OBNENO.virtualUI.comboBoxCcidReaders[0];
            }
            if (!fwInfo.Equals(""))
            {
                // Get the GARSAVO firmware manufacturer identifier string.
                if (RENBEVO.GL_SCR.GarsaVo.IsGarsavoMultiSlotReader(fwInfo))
                    fwCTL = RENBEVO.GL_SCR.GarsaVo.GetMultiSlotFwMfrString(fwInfo);
                else if (RENBEVO.GL_SCR.GarsaVo.bIsGarsavoIdReader(fwInfo))
                    fwCTL = "";
            }
            byte[] dataPpReaderInfo = new byte[1024];
            // Both strings are null-terminated ASCII. An empty fwCTL is sent as a single zero
            // byte.
            ely_PPReaderInfo(Encoding.ASCII.GetBytes(Readername.ToString() + "\0"), Encoding.ASCII.GetBytes(fwCTL + "\0"),dataPpReaderInfo);
            _GetPPReaderInfoRetCode = (int)EW_RD_ERR_DESCRIPTION.ELY_SUCCESS;
            return AsciiToString(dataPpReaderInfo);
        }
        /// <summary>
        /// The native return value serves as both the data length and the stored code. A positive
        /// value decodes that many ASCII bytes, while zero or a negative value returns "" with that
        /// value left in _getRidRetCode.
        /// </summary>
        public static string getRidPW(string Readername) 
        {
            string SplitRetChar = string.Empty;
            int RidLen = 0;
            byte[] ridData = new byte[512];
            // A null or empty name skips the native call and records the reader-parameter error
            // code.
            if (Readername != "" && Readername != null)
            {
                
                RidLen = ely_getRidPW(Encoding.ASCII.GetBytes(Readername + "\0"), ridData);
                if (RidLen > 0)
                {
                    SplitRetChar = Encoding.ASCII.GetString(ridData, 0, RidLen);
                }
                _getRidRetCode = RidLen;
                return SplitRetChar;
            }
            else
            {
                _getRidRetCode = (int)EW_RD_ERR_DESCRIPTION.ELY_APPLICATION_E_READER_PARAM;
                return "";
            }
        }        
        /// <summary>
        /// Reports the reader the library currently considers active, read the same way as in the
        /// callbacks.
        /// </summary>
        public static string GetCurrentPPReaderName()
        {
            byte[] readerName = new byte[1024];
            int len = 0;
            ReaderNamepass(readerName, out len);

            string m_currentReaderName = System.Text.Encoding.UTF8.GetString(readerName, 0, len);
            return m_currentReaderName;

        }

        /// <summary>
        /// Decodes exactly the length the library reports as UTF-8. No return code is captured, so
        /// failures show only as an empty or short string.
        /// </summary>
        public static String GetPartnumber_COM()
        {
            Byte[] C_partnumber = new Byte[1024];
            int templen = 0;
            ely_getPartNumber(C_partnumber, out templen);
            return System.Text.Encoding.UTF8.GetString(C_partnumber, 0, templen);
        }
    }
}
