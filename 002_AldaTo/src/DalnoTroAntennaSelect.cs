/*
 * Tests a reader's two antennas through its native control library and reports which one sees a
 * card over PC/SC. select opens the reader by serial, stops polling and turns RF off.
 * _switchAntenna then sends the switch command and writes a table for that antenna into the cached
 * 128-byte dynamic RF block, and polling restarts. After a 500 ms wait, _testConnection looks for
 * an ATR. The back antenna is tried first; if it answers, _setRFSettings writes a second table and
 * BACK is returned, otherwise the front antenna is tried and NONE comes back if neither answers.
 */
using System;
using System.Threading;

namespace AldaTo
{
    /// <summary>
    /// Chooses between the back and front antenna of one reader by switching to each in turn and
    /// testing for a card over PC/SC. An instance keeps its first read of the reader's dynamic RF
    /// parameters until it selects for another reader, and every later write changes only its own
    /// bytes in that cached copy.
    /// </summary>
    public class DalnoTroAntennaSelect
    {
        /// <summary>
        /// NONE is the result when neither antenna yields an ATR; passed to _switchAntenna it
        /// matches neither branch, so byte 7 of the command keeps its last value and an empty table
        /// is written.
        /// </summary>
        public enum ANTENNA
        {
            FRONT = 0,
            BACK  = 1,
            NONE  = 2
        }

        /// <summary>
        /// Payload for RDR_SendCommand; _switchAntenna overwrites byte 7 before each send (0x00
        /// front, 0x01 back), so the array keeps the last antenna chosen.
        /// </summary>
        private byte[] bySwitchCmd  = new byte[] { 0xFF, 0x00,0x00,0x00, 0x03, 0x13, 0x15, 0x00 };
        /// <summary>
        /// Table for the front antenna. Like the two below it holds 32 bytes, which land at offsets
        /// 3 to 34 of the cached 128-byte RF block; bytes 0 to 2 and 35 to 127 keep the values read
        /// from the reader.
        /// </summary>
        private byte[] ba_params   = new byte[] {                                                                                                
                    0x3F,0x88,0x73,  0x3F,0x80,0x53,  0x3F,0x80,0x33,  0x3F,0x80,0x13,  0x3F,0x88,0x73,  0x14,0x18,     0x3F,0x80,0x53,  0x14,0x18,     0x3F,0x80,0x33,    0x14,0x18,    0x3F,0x80,0x13,  0x14,0x18
                    };
        private byte[] d_sa_params = new byte[] {                                                                                                
                    0x07,0xF8,0x73,  0x07,0xF0,0x53,  0x07,0xF0,0x33,  0x07,0xF0,0x13,  0x07,0xF8,0x73,  0x05,0x18,     0x07,0xF0,0x53,  0x05,0x18,     0x07,0xF0,0x33,    0x05,0x18,    0x07,0xF0,0x13,  0x05,0x18
                    };
        /// <summary>
        /// Written by select through _setRFSettings once the back antenna has answered, replacing
        /// d_sa_params at the same offsets.
        /// </summary>
        private byte[] sa_params   = new byte[] {                                                                                               
                    0x0A,0x88,0x73,  0x0A,0x80,0x53,  0x0A,0x80,0x33,  0x0A,0x80,0x13,  0x0A,0x88,0x73,  0x05,0x18,    0x0A,0x80,0x53,  0x05,0x18,    0x0A,0x80,0x33,    0x05,0x18,   0x0A,0x80,0x13,  0x05,0x18
                    }; 

        /// <summary>
        /// Null until the first table write reads the block, and null again when select sees a new
        /// serial or a read returns a wrong length.
        /// </summary>
        private byte[] _abyTmpRFParam = null;

        private ISCardManager _scard_manager = null;
        private string        _pcsc_reader_name = null;
        private string        _reader_sn = null;

        //-------------------------------------------------
        public DalnoTroAntennaSelect(ISCardManager scard_manager)
        {
            this._scard_manager = scard_manager;
        }
        //-------------------------------------------------
        public ANTENNA select(string reader_sn, string pcsc_reader_name)
        {
            // A serial that differs from the previous call drops the cached block, so the next
            // write rereads it from this reader; repeated calls with the same serial reuse the
            // block read earlier.
            if (reader_sn != this._reader_sn) this._abyTmpRFParam = null;
            this._reader_sn       = reader_sn;
            this._pcsc_reader_name = pcsc_reader_name;

            ANTENNA antenna = ANTENNA.NONE;
            try
            {
                // Throws FormatException unless the serial encodes to exactly 32 ASCII bytes; the
                // finally still calls RDR_CloseComm in that case.
                DalnoTroControl.RDR_OpenComm(this._reader_sn);

                DalnoTroControl.RDR_StopPolling();

                DalnoTroControl.RDR_SetRF(false);

                antenna = ANTENNA.BACK;
                // The bool it returns is not consulted; the connection test below alone decides
                // whether this antenna is used.
                this._switchAntenna(antenna);

                DalnoTroControl.RDR_StartPolling();
                // Gives the reader 500 ms of polling on the new antenna before PC/SC is asked for
                // a card; the front antenna gets the same wait.
                Thread.Sleep(500);
                if (this._testConnection())
                {
                    //If back-end antenna is OK use it
                    DalnoTroControl.RDR_StopPolling();

                    DalnoTroControl.RDR_SetRF(false);

                    this._setRFSettings(this.sa_params);

                    DalnoTroControl.RDR_StartPolling();

                    return antenna;
                }
                else //If back-end antenna failed try front-end antenna
                {
                    DalnoTroControl.RDR_StopPolling();

                    DalnoTroControl.RDR_SetRF(false);

                    antenna = ANTENNA.FRONT;
                    
                    this._switchAntenna(antenna);
                    
                    DalnoTroControl.RDR_StartPolling();

                    Thread.Sleep(500);
                    
                    // FRONT is returned with the table _switchAntenna wrote still in place; unlike
                    // the back path, no second table is written.
                    if (this._testConnection())
                    {
                        return antenna;
                    }
                }

            }
            catch (Exception e) { throw e; }
            finally { DalnoTroControl.RDR_CloseComm(); }

            return ANTENNA.NONE;
        }

        //-------------------------------------------------
        private bool _setRFSettings(byte[] rf_params)
        {
            bool ret = false;
            try
            {
                if (this._abyTmpRFParam == null)
                {
                    this._abyTmpRFParam = DalnoTroControl.RDR_GetDynamicRFParams();
                    if (this._abyTmpRFParam.Length != 128)
                    {
                        this._abyTmpRFParam = null;
                        return false;
                    }
                }

                // Copies rf_params from offset 3 upward. With the 32-byte tables that covers
                // offsets 3 to 34; a table longer than 125 bytes would run past the 128-byte block
                // and throw IndexOutOfRangeException.
                int index = 3;
                foreach (byte b in rf_params)
                {
                    this._abyTmpRFParam[index] = b;
                    ++index;
                }
                
                DalnoTroControl.RDR_SetDynamicRFParams(this._abyTmpRFParam);
                ret = true;
            }
            catch (DalnoTroException e) { throw e; }

            return ret;
        }

        //-------------------------------------------------
        private bool _switchAntenna(ANTENNA antenna)
        {
            byte[] rf_params = new byte[0];

            bool ret = false;
            try
            {
                if (antenna == ANTENNA.FRONT)
                {
                    this.bySwitchCmd[7] = 0x00;
                    rf_params = this.ba_params;
                }
                else if (antenna == ANTENNA.BACK)
                {
                    this.bySwitchCmd[7] = 0x01;
                    rf_params = this.d_sa_params;
                }

                byte[] resp = DalnoTroControl.RDR_SendCommand(0x6F, 0x00, this.bySwitchCmd);
                if (resp.Length > 9)
                {
                    // The reply must carry 0x90 0x00 (the ISO 7816 success status word) at bytes 8
                    // and 9; any other reply leaves the RF block untouched and returns false.
                    if ((resp[8] == 0x90) && (resp[9] == 0x00))
                    {
                        if (this._abyTmpRFParam == null)
                        {
                            this._abyTmpRFParam = DalnoTroControl.RDR_GetDynamicRFParams();
                            if (this._abyTmpRFParam.Length != 128)
                            {
                                this._abyTmpRFParam = null;
                                return false;
                            }
                        }

                        int index = 3;
                        foreach (byte b in rf_params)
                        {
                            this._abyTmpRFParam[index] = b;
                            ++index;
                        }

                        DalnoTroControl.RDR_SetDynamicRFParams(this._abyTmpRFParam);

                        ret = true;
                    }
                }
            }
            catch (DalnoTroException e) { throw e; }

            return ret;
        }

        //-------------------------------------------------
        private bool _testConnection()
        {
            PROTOCOL dwActiveProtocol;
            STATE    state;
            String[] szActiveReaders;

            bool ret = false;
            SCardConnection scard_connection = null;
            
            try
            {
                scard_connection = this._scard_manager.CreateConnection(this._pcsc_reader_name);
            
                scard_connection.Connect(SHARE.Shared, PROTOCOL.T0orT1);

                byte[] atr = scard_connection.GetStatus(out szActiveReaders, out state, out dwActiveProtocol);
                // GetStatus either throws or returns the ATR trimmed to its reported length, so a
                // nonempty array means a card answered on this antenna.
                if (atr.Length > 0)
                {
                    ret = true;
                }

                scard_connection.Disconnect(DISCONNECT.Leave);
            }
            catch
            {
                // Any exception from creating, connecting or reading status ends here with the
                // result false; Disconnect is attempted only if Connect had succeeded.
                if (scard_connection != null && scard_connection.Connected == true)
                {
                    scard_connection.Disconnect(DISCONNECT.Leave);
                }
            }

    
            return ret;
        }
    }
}
