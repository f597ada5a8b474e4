/*
 * Serves one WebSocket client that drives national ID card readers through RDNIDLib.RDDll and
 * passport readers through EW_RD, GL_SCR.ELyctis and the shared option fields on virtualUI.
 * OnMessage parses each text frame as JSON and hands it to three dispatchers. Each dispatcher
 * compares the "Command" value with its own names and answers with a JSON reply whose command ends
 * in "R", while the public On... and onAuto... callbacks push unsolicited events ending in "E".
 * Most state lives in static fields on GL_SCR, virtualUI and RDNIDLib.RDDll, and OnOpen stores
 * this instance in three global slots. A smart card reader can be selected by name only after
 * GetReaderList has filled GL_SCR.ScardReaderList, and card reads report through
 * SendResponse_ReadCard, which also clears the busy flags. Passport reads start in ReadPassport or
 * onAutoReadPassport, and SendResponse_ReadPASSPORT turns the raw MRZ into '#'-separated fields
 * with the TD1, TD2, TD3 and MRV decoders.
 */
using System;
using System.IO;
using System.Text;
using System.Drawing;
using WebSocketSharp;
using WebSocketSharp.Server;
using System.Runtime.InteropServices;
using System.Threading;
using SeldeLor;
using PRITATIA;
using RENBEVO;
using MyThreading;
using OBNENO;
using RENBEVOUtility;
using System.Windows.Forms;

using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
namespace webSocketBehavior
{
	/// <summary>
	/// Derives from WebSocketSharp's WebSocketBehavior, so the server creates one instance per
	/// client session. Every reply goes out through Send on that session, and any handler path that
	/// returns without calling Send leaves the client with no answer.
	/// </summary>
	public class IDCardService : WebSocketBehavior
	{

		#region class member
		private SeldeLor.SeldeLor elyMrtd;
		SeldeLor.CyviraMrzParser elyMrzParser;

		/// <summary>
		/// Command name put on the next passport reply. ReadPassport sets "ReadPassportR" and
		/// onAutoReadPassport sets "AutoReadPassportE" before starting the MRZ read, and
		/// SendResponse_ReadPASSPORT uses whatever value is held when it runs.
		/// </summary>
		private string _Message_respone = string.Empty;
		private string _readerName;
		/// <summary>
		/// Name of the passport reader stored by SelectPPReader, onAutoSelectPPReader or
		/// onAutoSelectPPReader_CardLeave. GetPPReaderInfo, GetPPReaderID and ReadPassport treat
		/// the empty string as no reader selected.
		/// </summary>
		public string _nameSelect = null;
		private string _macAddress;
		private bool _lastState;
		private bool _threadStop;
		/// <summary>
		/// Result of RDNIDLib.RDDll.connectCard for the current ID read. Read copies its
		/// connectReturn argument here and sends it as the code of the final reply; 0 marks a
		/// successful connect.
		/// </summary>
		private int _RetCode;
		private bool _First_Set = true;
		/// <summary>
		/// Delay in milliseconds that GetReaderID waits while auto read is on, before it clears
		/// GL_SCR.WaitGetreaderID.
		/// </summary>
		private int timerSleep = 20;
		/// <summary>
		/// Last percentage sent in a ReadingProgressE event, capped at 100 by OnCardLoadProgress.
		/// On a failed read, SendResponse_ReadCard reports this value plus one with an error status
		/// and then resets it to 0, so a read that failed at 40 is reported as 41.
		/// </summary>
		public int _Progress;//CardLoadProgress
        /// <summary>
        /// Passport counterpart of _Progress. OnCardLoadProgressPass stores it and
        /// SendResponse_ReadPASSPORT uses it in the same way.
        /// </summary>
        public int _Progress_PP;//CardLoadProgress
        public string ReaderName
		{
			get { return this._readerName; }
			set { this._readerName = value; }
		}
		/// <summary>
		/// Reading timer started on each ReadIDCard request. Read and the ReadNID_ helpers stop it
		/// before they send a failure or an empty result.
		/// </summary>
		private MyThreading.MyTimer _myTimer = new MyThreading.MyTimer();
		private SpringCard.PCSC.SCardReaderList IDS_reader_list;
		#endregion 
		/// <summary>
		/// Counts GetPPReaderList and SelectPPReader requests; both counts are only written to the
		/// console, and SendResponse_ReadPASSPORT sets them back to 0 after each passport reply.
		/// </summary>
		int numinfo = 0;
		int numselect = 0;
		/// <summary>
		/// True while a manual ReadIDCard is in progress, and a second ReadIDCard arriving
		/// meanwhile gets no reply. SendResponse_ReadCard clears it when the command name is
		/// "ReadIDCardR".
		/// </summary>
		public bool readerBusy_flag = false;
		/// <summary>
		/// Guards SelectReader against overlapping requests; while it is set, another SelectReader
		/// returns without a reply. Each exit of the SelectReader branch clears it again.
		/// </summary>
		public bool selectBusy_flag = false;
		/// <summary>
		/// When true, a SelectReader that reaches the library also records the chosen name in
		/// GL_SCR.ReaderName_selected, which OnCardstatus uses to filter card events by reader.
		/// </summary>
		bool memName =  true;
		#region event

		/// <summary>
		/// Runs once when the client connects. It stores this session in the globals, announces the
		/// agent, tries to auto-select the passport reader, turns on auto read, and leaves the
		/// smart card reader disconnected and deselected.
		/// </summary>
		protected override void OnOpen()
		{

			// Stored in three global slots; a later connection overwrites them with its own
			// instance.
			RENBEVO.GL_SCR.gl_serviceIDCard = this;
			SocketBehavior.Utils.IDCardSer = this;
			RENBEVO.GL_SCR.formMain._serviceIDCard = this;
			// AgentStatus also resets GL_SCR.Z_Mode to false, so each connection starts in N mode
			// until the client sends SetAgentMode.
			AgentStatus((int)GL_SCR.NIDErrorCodeG.NID_READER_ONLINE);



			// EW_RD.ReaderNamepass fills this 1024-byte buffer and reports in readLen1 how many
			// bytes it wrote. Only that many bytes are decoded as UTF-8, so the unused bytes after
			// the name are not part of the string.
			byte[] readerName1 = new byte[1024];
			int readLen1 = 0;

			PRITATIA.EW_RD.ReaderNamepass(readerName1, out readLen1);
			String strPass = System.Text.Encoding.UTF8.GetString(readerName1, 0, readLen1);
			// Runs before AutoPassportRead_flag is set to true below, so the passport reader is
			// auto-selected here only when that flag already held true.
			onAutoSelectPPReader(strPass);




			base.OnOpen();
			// Mark the web page as connected and switch on automatic reading for both card and
			// passport; OnClose turns the same three flags off.
			GL_SCR.WebpageOnline = true;
			GL_SCR.Autoread = true;
			OBNENO.virtualUI.AutoPassportRead_flag = true;
			// Colours the form's auto read passport button light green when auto read was already
			// chosen on the form.
			if (RENBEVO.GL_SCR.formMain.SetAuto_click == true)
			{
				RENBEVO.GL_SCR.formMain.btnSetAutoReadPassport.BackColor = Color.FromArgb(192, 255, 192);
			}

			// Closes any card connection first and then deselects the reader, so the session
			// starts with no card connected and no reader selected.
			if(RDNIDLib.RDDll.connect_card==true) RDNIDLib.RDDll.disconnectCard();
			if(RDNIDLib.RDDll.Reader_Selected == true) RDNIDLib.RDDll.deselectReader();
		}

		/// <summary>
		/// Clears the three flags OnOpen set and sets _threadStop; the global references to this
		/// instance stay as they were.
		/// </summary>
		protected override void OnClose(CloseEventArgs e)
		{
			this._threadStop = true;

			GL_SCR.WebpageOnline = false;
			GL_SCR.Autoread = false;
			OBNENO.virtualUI.AutoPassportRead_flag = false;
			GC.Collect();


			base.OnClose(e);
		}

		protected override void OnError(WebSocketSharp.ErrorEventArgs e)
		{
			base.OnError(e);
		}

		/// <summary>
		/// Each frame must be a JSON object, because JObject.Parse throws on anything else before
		/// any handler runs. All three dispatchers see every message and each acts only on the
		/// command names it knows, so an unknown or missing "Command" produces no reply at all.
		/// </summary>
		protected override void OnMessage(MessageEventArgs e)
		{
			JObject Obj_json = JObject.Parse(e.Data);
			OnMessageSocket_NID(Obj_json);
            OnMessageSocket_Passport(Obj_json);
            OnMessageSocket_FUNC_NOT_SUPPORT(Obj_json);

			base.OnMessage(e);
		}
		#endregion
		/// <summary>
		/// Sends the AgentStatusE event with the given status and the agent name followed by the
		/// product version. It first forces html_Mode to "N" and Z_Mode to false, which is why
		/// OnOpen's call puts every new session into N mode.
		/// </summary>
		public void AgentStatus(int status)
		{
			RENBEVO.GL_SCR.html_Mode = "N";

			RENBEVO.GL_SCR.Z_Mode = false;
			string AgentName = "";
			// Both branches build the same text, so the reported agent name does not depend on
			// Z_Mode.
			if (RENBEVO.GL_SCR.Z_Mode == false)
			{
				AgentName = "RENBEVO Agent " + RENBEVOUtility.Utility.GetProductVersion();
			}
			if (RENBEVO.GL_SCR.Z_Mode == true)
			{
				AgentName = "RENBEVO Agent " + RENBEVOUtility.Utility.GetProductVersion();
			}

			AgentStatusMessage<string, int, string> js_AgentStatus = new AgentStatusMessage<string, int, string>("AgentStatusE", status, AgentName);

			string json_AgentStatus = JsonConvert.SerializeObject(js_AgentStatus);
			Send(json_AgentStatus);

		}
		#region Socket Message NID
		/// <summary>
		/// Handles the smart card commands. The first five tests are independent ifs, while
		/// GetReaderInfo through GetReaderID form one else-if chain; a message carries one Command
		/// value, so at most one branch answers.
		/// </summary>
		protected void OnMessageSocket_NID(JObject Obj_json)
		{

			string AgentMode = "";
			// Switches between N and Z mode. Z is accepted only when GL_SCR.ZDDll_Exists is true;
			// otherwise the reply carries "N" and NID_UNDEFINED_ERROR, although html_Mode still
			// becomes "Z". Any value other than "Z" selects N mode with code 0.
			if ((string)Obj_json["Command"] == "SetAgentMode")
			{
				// Without an AgentMode field nothing changes and no SetAgentModeR reply is sent.
				if (Obj_json["AgentMode"] != null)
				{
					int retCode = 0;
					if ((string)Obj_json["AgentMode"] == "Z")
					{
						RENBEVO.GL_SCR.html_Mode = "Z";
						if (RENBEVO.GL_SCR.ZDDll_Exists == true)
						{
							RENBEVO.GL_SCR.Z_Mode = true;

							AgentMode = "Z";
							retCode = 0;
						}
						else
						{
							RENBEVO.GL_SCR.Z_Mode = false;
							AgentMode = "N";
							retCode = (int)GL_SCR.NIDErrorCodeG.NID_UNDEFINED_ERROR;
						}

					}
					else
					{
						RENBEVO.GL_SCR.html_Mode = "N";
						AgentMode = "N";
						RENBEVO.GL_SCR.Z_Mode = false;
						retCode = 0;
					}

					AgentModeMessage<string, int, string> rd_SetAgentMode = new AgentModeMessage<string, int, string>("SetAgentModeR", retCode, AgentMode);

					string js_SetAgentMode = JsonConvert.SerializeObject(rd_SetAgentMode);
					Send(js_SetAgentMode);

				}


			}

			// Replies with the stored auto read options. Z mode uses the longer message type that
			// adds StextOption, and N mode leaves that field out.
			if ((string)Obj_json["Command"] == "GetAutoReadOptions")
			{
				object rd_GetAutoReadOptions = null;
				if (GL_SCR.Z_Mode == false)
				{
					rd_GetAutoReadOptions = new AutoReadOptionsMessage<string, int, bool, bool, bool, bool, bool>
										("GetAutoReadOptionsR", (int)GL_SCR.NIDErrorCodeG.NID_OK, RENBEVO.GL_SCR.Autoread, RENBEVO.GL_SCR.IDNumberOption, RENBEVO.GL_SCR.TextOption, RENBEVO.GL_SCR.PhotoOption, RENBEVO.GL_SCR.AtextOption);
				}
				if (GL_SCR.Z_Mode == true)
				{
					rd_GetAutoReadOptions = new AutoReadOptionsZMessage<string, int, bool, bool, bool, bool, bool, bool>
										("GetAutoReadOptionsR", (int)GL_SCR.NIDErrorCodeG.NID_OK, RENBEVO.GL_SCR.Autoread, RENBEVO.GL_SCR.IDNumberOption, RENBEVO.GL_SCR.TextOption, RENBEVO.GL_SCR.PhotoOption, RENBEVO.GL_SCR.StextOption, RENBEVO.GL_SCR.AtextOption);
				}
				string json_GetAutoReadOptions = JsonConvert.SerializeObject(rd_GetAutoReadOptions);
				Send(json_GetAutoReadOptions);

			}
			// Stores the auto read options for ID cards. Each missing field becomes false, and a
			// field that cannot be cast to bool throws into the catch below.
			if ((string)Obj_json["Command"] == "SetAutoReadOptions")
			{
				object rd_SetAutoReadOptions = null;
				// Marks the smart card options as the last ones set; SetAutoReadPPOptions sets
				// this flag back to false.
				RENBEVO.GL_SCR.ReadOptions_smartcard_Flag = true;
				// Copies the global reader list reference into the instance field.
				IDS_reader_list = RENBEVO.GL_SCR.gl_reader_list;

				try
				{
					if (Obj_json["AutoRead"] == null) RENBEVO.GL_SCR.Autoread = false; else RENBEVO.GL_SCR.Autoread = (bool)Obj_json["AutoRead"];
					if (Obj_json["IDNumberRead"] == null) RENBEVO.GL_SCR.IDNumberOption = false; else RENBEVO.GL_SCR.IDNumberOption = (bool)Obj_json["IDNumberRead"];
					if (Obj_json["IDTextRead"] == null) RENBEVO.GL_SCR.TextOption = false; else RENBEVO.GL_SCR.TextOption = (bool)Obj_json["IDTextRead"];
					if (Obj_json["IDATextRead"] == null) RENBEVO.GL_SCR.AtextOption = false; else RENBEVO.GL_SCR.AtextOption = (bool)Obj_json["IDATextRead"];
					if (Obj_json["IDPhotoRead"] == null) RENBEVO.GL_SCR.PhotoOption = false; else RENBEVO.GL_SCR.PhotoOption = (bool)Obj_json["IDPhotoRead"];
				}
				catch (Exception)
				{
					// Fields assigned before the failing one keep their new values. The error
					// reply echoes the options as they now stand with
					// NID_SET_AUTOREAD_OPTIONS_ERROR, and AutoReadOption is not rebuilt on this
					// path.
					if (GL_SCR.Z_Mode == false)
					{
						rd_SetAutoReadOptions = new AutoReadOptionsMessage<string, int, bool, bool, bool, bool, bool>
										("SetAutoReadOptionsR", (int)GL_SCR.NIDErrorCodeG.NID_SET_AUTOREAD_OPTIONS_ERROR, RENBEVO.GL_SCR.Autoread, RENBEVO.GL_SCR.IDNumberOption, RENBEVO.GL_SCR.TextOption, RENBEVO.GL_SCR.PhotoOption, RENBEVO.GL_SCR.AtextOption);
					}
					if (GL_SCR.Z_Mode == true)
					{
						rd_SetAutoReadOptions = new AutoReadOptionsZMessage<string, int, bool, bool, bool, bool, bool, bool>
										("SetAutoReadOptionsR", (int)GL_SCR.NIDErrorCodeG.NID_SET_AUTOREAD_OPTIONS_ERROR, RENBEVO.GL_SCR.Autoread, RENBEVO.GL_SCR.IDNumberOption, RENBEVO.GL_SCR.TextOption, RENBEVO.GL_SCR.PhotoOption, RENBEVO.GL_SCR.StextOption, RENBEVO.GL_SCR.AtextOption);
					}
					string json_SetAutoReadOptions = JsonConvert.SerializeObject(rd_SetAutoReadOptions);
					Send(json_SetAutoReadOptions);
					return;
				}


				// IDSTextRead is read outside the try, after the other five options have been
				// stored.
				if (Obj_json["IDSTextRead"] == null) RENBEVO.GL_SCR.StextOption = false; else RENBEVO.GL_SCR.StextOption = (bool)Obj_json["IDSTextRead"];


				// Rebuilds the bit mask from zero: ID number 0x01, text 0x02, photo 0x04, S text
				// 0x08, A text 0x10. For example, ID number, photo and A text give 0x01 + 0x04 +
				// 0x10 = 0x15. Read tests the same bit values when it processes a card.
				RENBEVO.GL_SCR.AutoReadOption = 0x00;
				if (RENBEVO.GL_SCR.IDNumberOption)
				{
					RENBEVO.GL_SCR.AutoReadOption += 0x01;
				}
				if (RENBEVO.GL_SCR.TextOption)
				{
					RENBEVO.GL_SCR.AutoReadOption += 0x02;
				}
				if (RENBEVO.GL_SCR.PhotoOption)
				{
					RENBEVO.GL_SCR.AutoReadOption += 0x04;
				}
				if (RENBEVO.GL_SCR.StextOption)
				{
					RENBEVO.GL_SCR.AutoReadOption += 0x08;
				}
				if (RENBEVO.GL_SCR.AtextOption)
				{
					RENBEVO.GL_SCR.AutoReadOption += 0x10;
				}
				// On this path the reply reports NID_OK, with the same N or Z message shape as
				// GetAutoReadOptions.
				if (GL_SCR.Z_Mode == false)
				{
					rd_SetAutoReadOptions = new AutoReadOptionsMessage<string, int, bool, bool, bool, bool, bool>
										("SetAutoReadOptionsR", (int)GL_SCR.NIDErrorCodeG.NID_OK, RENBEVO.GL_SCR.Autoread, RENBEVO.GL_SCR.IDNumberOption, RENBEVO.GL_SCR.TextOption, RENBEVO.GL_SCR.PhotoOption, RENBEVO.GL_SCR.AtextOption);
				}
				if (GL_SCR.Z_Mode == true)
				{
					rd_SetAutoReadOptions = new AutoReadOptionsZMessage<string, int, bool, bool, bool, bool, bool, bool>
										("SetAutoReadOptionsR", (int)GL_SCR.NIDErrorCodeG.NID_OK, RENBEVO.GL_SCR.Autoread, RENBEVO.GL_SCR.IDNumberOption, RENBEVO.GL_SCR.TextOption, RENBEVO.GL_SCR.PhotoOption, RENBEVO.GL_SCR.StextOption, RENBEVO.GL_SCR.AtextOption);
				}
				string json_SetAutoReadOptions2 = JsonConvert.SerializeObject(rd_SetAutoReadOptions);
				Send(json_SetAutoReadOptions2);
			}

			// Rebuilds the smart card reader list. It first clears autoReading_flag, forgets the
			// selected reader name, disconnects the card and deselects the reader, so a following
			// SelectReader starts with no reader selected.
			if ((string)Obj_json["Command"] == "GetReaderList")
			{
				RENBEVO.GL_SCR.autoReading_flag = false;
				RDNIDLib.RDDll.readername_Selected = "";
				RENBEVO.GL_SCR.ReaderName_selected = "";
				if (RDNIDLib.RDDll.connect_card == true) RDNIDLib.RDDll.disconnectCard();
				if (RDNIDLib.RDDll.Reader_Selected == true) RDNIDLib.RDDll.deselectReader();

				RENBEVO.GL_SCR.ScardReaderList = null;
				// Two parallel arrays come back. Index 1 holds the reader names sent to the client
				// and index 0 the matching values that SelectReader passes to selectReader, so
				// entry i of one belongs to entry i of the other.
				RENBEVO.GL_SCR.ScardReaderList = RDNIDLib.RDDll.getReaderListMAPRD();

				string[] readerList = null;
				// A null list is sent as an array holding one empty string rather than as null.
				if (RENBEVO.GL_SCR.ScardReaderList == null)
				{
					readerList = new string[1] { string.Empty };
				}
				else
				{
					readerList = RENBEVO.GL_SCR.ScardReaderList[1];
				}


				// The reply code is the library's ErrorCode after getReaderListMAPRD.
				ReaderListMessage<string, int, string[]> js_GetReaderListMAPRD = new ReaderListMessage<string, int, string[]>("GetReaderListR", RDNIDLib.RDDll.ErrorCode, readerList);

				string json_GetReaderListMAPRD = JsonConvert.SerializeObject(js_GetReaderListMAPRD);
				Send(json_GetReaderListMAPRD);
			}
			// Selects a smart card reader by name. It needs an earlier GetReaderList, because the
			// name is looked up in GL_SCR.ScardReaderList, and each failure path clears
			// selectBusy_flag before replying.
			if ((string)Obj_json["Command"] == "SelectReader")
			{

				object rd_SelectReader = null;
				// A SelectReader arriving while one is in progress is dropped without a reply.
				if (selectBusy_flag == true) return;
				selectBusy_flag = true;
				// While an automatic card read runs, selection is refused with NID_READER_BUSY.
				if (RENBEVO.GL_SCR.autoReading_flag == false)
				{
					try
					{
						// A missing ReaderName becomes the empty string, and an empty name is
						// rejected with NID_SET_AUTOREAD_OPTIONS_ERROR. A value that cannot be
						// read as a string throws into the catch below, which sends the same code.
						if (Obj_json["ReaderName"] == null) RENBEVO.GL_SCR.Global_Readername = ""; else RENBEVO.GL_SCR.Global_Readername = (string)Obj_json["ReaderName"];
						if (RENBEVO.GL_SCR.Global_Readername == "")
						{
							rd_SelectReader = new ReaderNameMessage<string, int, string>
							("SelectReaderR", (int)GL_SCR.NIDErrorCodeG.NID_SET_AUTOREAD_OPTIONS_ERROR, RENBEVO.GL_SCR.Global_Readername);
							string json_SelectReader = JsonConvert.SerializeObject(rd_SelectReader);
							selectBusy_flag = false;
							Send(json_SelectReader);
							return;
						}
					}
					catch (Exception)
					{
						rd_SelectReader = new ReaderNameMessage<string, int, string>
						("SelectReaderR", (int)GL_SCR.NIDErrorCodeG.NID_SET_AUTOREAD_OPTIONS_ERROR, RENBEVO.GL_SCR.Global_Readername);

						string json_SelectReader = JsonConvert.SerializeObject(rd_SelectReader);
						Send(json_SelectReader);
						selectBusy_flag = false;
						return;
					}

					RENBEVO.GL_SCR.sendSuccess = false;
					// A null list, or a name not found in it, gives NID_READER_NOT_SELECTED
					// without calling selectReader.
					if(RENBEVO.GL_SCR.ScardReaderList == null)
                    {
						selectBusy_flag = false;
						Send(JsonConvert.SerializeObject(new ReaderNameMessage<string, int, string>("SelectReaderR", (int)GL_SCR.NIDErrorCodeG.NID_READER_NOT_SELECTED, RENBEVO.GL_SCR.Global_Readername)));
						return;
                    }
					// Finds the name's position in the names array and takes the entry at the same
					// position in array 0. For example, a name at index 2 is selected with
					// ScardReaderList[0][2].
					int readNameindex = Array.IndexOf(RENBEVO.GL_SCR.ScardReaderList[1], RENBEVO.GL_SCR.Global_Readername);
					if (readNameindex == -1)
					{
						selectBusy_flag = false;
						Send(JsonConvert.SerializeObject(new ReaderNameMessage<string, int, string>("SelectReaderR", (int)GL_SCR.NIDErrorCodeG.NID_READER_NOT_SELECTED, RENBEVO.GL_SCR.Global_Readername)));
						return;
					}
					string readSN = RENBEVO.GL_SCR.ScardReaderList[0][readNameindex];
					// selectReader returns an IntPtr, and its integer value is sent as the reply
					// code.
					IntPtr retselectreader = RDNIDLib.RDDll.selectReader(readSN);
					int retcode = (int)retselectreader;
					// ReaderName_selected is what OnCardstatus compares against, so from here on
					// card status events from other readers are dropped.
					if (memName == true)
						RENBEVO.GL_SCR.ReaderName_selected = RENBEVO.GL_SCR.Global_Readername;
					// Mem_ReaderSelect also receives the name, whatever selectReader returned.
					RDNIDLib.RDDll.Mem_ReaderSelect(RENBEVO.GL_SCR.Global_Readername);
					rd_SelectReader = new ReaderNameMessage<string, int, string>("SelectReaderR", retcode, RENBEVO.GL_SCR.Global_Readername);

					string json_SelectReader1 = JsonConvert.SerializeObject(rd_SelectReader);
					Send(json_SelectReader1);

				}
				else
				{
					selectBusy_flag = false;
					rd_SelectReader = new ReaderNameMessage<string, int, string>
							("SelectReaderR", (int)GL_SCR.NIDErrorCodeG.NID_READER_BUSY, RENBEVO.GL_SCR.Global_Readername);
					string json_SelectReader = JsonConvert.SerializeObject(rd_SelectReader);
					Send(json_SelectReader);
				}
				// Clears the guard on both the success path and the busy path.
				selectBusy_flag = false;
			}
			// Refreshes the reader list, then asks the library for reader information. An empty
			// answer is reported with NID_SET_AUTOREAD_OPTIONS_ERROR and an empty string, and
			// WaitGetreaderID stays true while the call runs.
			if ((string)Obj_json["Command"] == "GetReaderInfo")
			{
				RENBEVO.GL_SCR.WaitGetreaderID = true;
				object rd_GetReaderInfo = null;
				RENBEVO.GL_SCR.ScardReaderList = null;
				RENBEVO.GL_SCR.ScardReaderList = RDNIDLib.RDDll.getReaderListMAPRD();

				string retInfo = RDNIDLib.RDDll.GetReaderInfo();
				if (retInfo == "")
				{
					rd_GetReaderInfo = new ReaderInfoMessage<string, int, string>("GetReaderInfoR", (int)GL_SCR.NIDErrorCodeG.NID_SET_AUTOREAD_OPTIONS_ERROR, "");
					string json_GetReaderInfo1 = JsonConvert.SerializeObject(rd_GetReaderInfo);
					selectBusy_flag = false;
					Send(json_GetReaderInfo1);
					RENBEVO.GL_SCR.WaitGetreaderID = false;
				}
				else
				{
					rd_GetReaderInfo = new ReaderInfoMessage<string, int, string>("GetReaderInfoR", (int)GL_SCR.NIDErrorCodeG.NID_OK, retInfo);
					string json_GetReaderInfo1 = JsonConvert.SerializeObject(rd_GetReaderInfo);
					Send(json_GetReaderInfo1);
					RENBEVO.GL_SCR.WaitGetreaderID = false;
				}
			}
			else if ((string)Obj_json["Command"] == "ReadIDCard")
			{

				// Manual ID card read. sendSuccess is reset here so that SendResponse_ReadCard
				// setting it back to true marks that a reply for this read was built.
				RENBEVO.GL_SCR.sendSuccess = false;
				_myTimer.StartThread();
				#region:readpass
				{
					// TIDReading_flag is true while this request is handled and is cleared again
					// on both exits of the region.
					RENBEVO.GL_SCR.TIDReading_flag = true;
					// Only one manual read can run at a time; a request arriving while
					// readerBusy_flag is set is ignored with no reply. SendResponse_ReadCard
					// clears the flag when it sends "ReadIDCardR".
					if (readerBusy_flag == false)
					{
						readerBusy_flag = true;
						// During an automatic read the request is dropped: the busy flag is
						// released and nothing is sent.
						if (RENBEVO.GL_SCR.autoReading_flag == false)
						{

							// Builds the same bit mask as SetAutoReadOptions from this request's
							// own fields: ID number 0x01, text 0x02, photo 0x04, A text 0x10.
							// Missing fields add nothing, so with IDNumberRead and IDTextRead true
							// and the rest absent the mask is 0x03.
							RENBEVO.GL_SCR.ManualReadOption = 0x00;

							try
							{

								if ((Obj_json["IDNumberRead"] != null))
								{
									if ((bool)Obj_json["IDNumberRead"])
									{
										RENBEVO.GL_SCR.ManualReadOption += 0x01;
									}
								}
								if ((Obj_json["IDTextRead"] != null))
								{
									if ((bool)Obj_json["IDTextRead"])
									{
										RENBEVO.GL_SCR.ManualReadOption += 0x02;
									}
								}
								if ((Obj_json["IDPhotoRead"] != null))
								{
									if ((bool)Obj_json["IDPhotoRead"])
									{
										RENBEVO.GL_SCR.ManualReadOption += 0x04;
									}
								}
								if ((Obj_json["IDATextRead"] != null))
								{
									if ((bool)Obj_json["IDATextRead"])
									{
										RENBEVO.GL_SCR.ManualReadOption += 0x10;
									}
								}
							}
							catch (Exception)
							{
								// A field that cannot be cast to bool stops the read before the
								// card is touched. This empty "ReadIDCardR" reply also clears
								// readerBusy_flag.
								SendResponse_ReadCard(
								"ReadIDCardR"
								, ""
								, ""
								, ""
								, null
								, ""
								, RDNIDLib.RDDll.ErrorCode
								);
								RENBEVO.GL_SCR.TIDReading_flag = false;
								return;
							}
							// The S text bit is added in its own try, so a bad IDSTextRead value
							// is ignored and the read goes on without bit 0x08.
							try
							{
								if ((Obj_json["IDSTextRead"] != null))
								{
									if ((bool)Obj_json["IDSTextRead"])
									{
										RENBEVO.GL_SCR.ManualReadOption += 0x08;
									}
								}
							}
							catch (Exception)
							{
							}
							// Read sends the ReadIDCardR reply itself, or a ReadNID_ helper sends
							// it when a step fails.
							_RetCode = RDNIDLib.RDDll.connectCard();
							Read("ReadIDCardR", RENBEVO.GL_SCR.ManualReadOption, _RetCode);
						}
						else
						{
							readerBusy_flag = false;
						}
					}
				}
				RENBEVO.GL_SCR.TIDReading_flag = false;
				#endregion

			}
			else if ((string)Obj_json["Command"] == "UpdateLicenseFile")
			{
				// Writes the license file next to the executable, then closes and reopens the
				// library with that file so later library calls run against it. The reply carries
				// the result of Getlicensefile, not of the reopen.
				int retcode = RDNIDLib.RDDll.Getlicensefile(System.Windows.Forms.Application.StartupPath + @"\RDNIDLib.DLW");
				RDNIDLib.RDDll.CloseNIDLib();
				RDNIDLib.RDDll.OpenNIDLib(System.Windows.Forms.Application.StartupPath + @"\RDNIDLib.DLW");

				StatusMessage<string, int> js_getlic = new StatusMessage<string, int>("UpdateLicenseFileR", retcode);

				string json_GetLicenseInfo = JsonConvert.SerializeObject(js_getlic);
				Send(json_GetLicenseInfo);
			}
			else if ((string)Obj_json["Command"] == "GetLicenseInfo")
			{
				// The reply code is RDNIDLib.RDDll.ErrorCode after GetLicenseInfoRD.
				string retInfo = RDNIDLib.RDDll.GetLicenseInfoRD();
				LicenseInfoMessage<string, int, string> js_GetLicenseInfo = new LicenseInfoMessage<string, int, string>("GetLicenseInfoR", RDNIDLib.RDDll.ErrorCode, retInfo);

				string json_GetLicenseInfo = JsonConvert.SerializeObject(js_GetLicenseInfo);
				Send(json_GetLicenseInfo);
			}
			else if ((string)Obj_json["Command"] == "GetSoftwareInfo")
			{

				// Builds one '#'-separated string of the form "<product> for Windows <version>#<ID
				// card library info>#<passport info>". In Z mode a fourth part from
				// getSoftwareInfoZD is added.
				object js_GetSoftwareInfo = null;
				if (GL_SCR.Z_Mode == false)
				{
					js_GetSoftwareInfo = new SoftwareInfoMessage<string, int, string>
					("GetSoftwareInfoR"
						, (int)GL_SCR.NIDErrorCodeG.NID_OK, RENBEVOUtility.Utility.GetProductname() + " for Windows " + RENBEVOUtility.Utility.GetProductVersion() +
						"#" + RDNIDLib.RDDll.GetSoftwareInfoRD()//RDNIDLib
						+"#" + PRITATIA.EW_RD.getPPSoftwareinfo()//pp
						);
				}
				if (GL_SCR.Z_Mode == true)
				{
					js_GetSoftwareInfo = new SoftwareInfoMessage<string, int, string>
					("GetSoftwareInfoR"
						, (int)GL_SCR.NIDErrorCodeG.NID_OK, RENBEVOUtility.Utility.GetProductname() + " for Windows " + RENBEVOUtility.Utility.GetProductVersion() +
					"#" + RDNIDLib.RDDll.GetSoftwareInfoRD()//RDNIDLib
					+ "#" + PRITATIA.EW_RD.getPPSoftwareinfo()//pp
					+ "#" + RDNIDLib.RDDll.getSoftwareInfoZD()//z
					);
				}
				string json_GetSoftwareInfo = JsonConvert.SerializeObject(js_GetSoftwareInfo);
				Send(json_GetSoftwareInfo);
			}



			else if ((string)Obj_json["Command"] == "GetReaderID")
			{
				// Reads the ID of the selected reader. A null Global_Readername gives
				// NID_READER_NOT_SELECTED, while an empty string is not caught here and goes on to
				// the library.
				RENBEVO.GL_SCR.WaitGetreaderID = true;
				if (RENBEVO.GL_SCR.Global_Readername != null) 
				{
					RENBEVO.GL_SCR.ScardReaderList = null;
					RENBEVO.GL_SCR.ScardReaderList = RDNIDLib.RDDll.getReaderListMAPRD();
					string strRid = RDNIDLib.RDDll.GetRidDD();
					int errorCode = 0;
					// When the library reports 0x10, the reply code is replaced by the length of
					// the returned ID string, so a 16-character ID is sent with code 16. Any other
					// library code is passed on unchanged.
					if (RDNIDLib.RDDll.ErrorCode == 0x10)
					{
						errorCode = strRid.Length;
					}
					else {
						errorCode = RDNIDLib.RDDll.ErrorCode;
					}
					ReaderIDMessage<string, int, string> js_GetReaderID = new ReaderIDMessage<string, int, string>("GetReaderIDR", errorCode, strRid);

					string json_GetReaderID = JsonConvert.SerializeObject(js_GetReaderID);
					Send(json_GetReaderID);
				}
				else
				{
					ReaderIDMessage<string, int, string> js_GetReaderIDz = new ReaderIDMessage<string, int, string>("GetReaderIDR", (int)GL_SCR.NIDErrorCodeG.NID_READER_NOT_SELECTED, "");

					string json_GetReaderIDz = JsonConvert.SerializeObject(js_GetReaderIDz);
					Send(json_GetReaderIDz);
				}
				// With auto read on, the handler waits timerSleep (20 ms) before clearing
				// WaitGetreaderID, so the flag stays set that much longer.
				if (RENBEVO.GL_SCR.Autoread == true)
				{
					Thread.Sleep(timerSleep);
				}

				RENBEVO.GL_SCR.WaitGetreaderID = false;
			}
		}
		#endregion

		#region Socket Message PassPort
		/// <summary>
		/// Handles the passport reader commands. Like the smart card dispatcher it tests Command
		/// against each name in turn, and it addresses the passport reader by _nameSelect.
		/// </summary>
		protected void OnMessageSocket_Passport(JObject Obj_json)
		{
			if ((string)Obj_json["Command"] == "GetPPReaderList")
			{
				// The passport engine is created on first use only. The 100 ms pause comes between
				// construction and InitPassport, and later calls reuse the same GL_SCR.ELyctis.
				if (GL_SCR.ELyctis == null)
				{
					GL_SCR.ELyctis = new OBNENO.ELyctisMain();
					Thread.Sleep(100);
					GL_SCR.ELyctis.InitPassport();
				}
				numinfo++;
				Console.WriteLine("GetPPReaderList: "+ numinfo.ToString());
				// The COM port list is also stored in virtualUI.g_comportlist. A null list is sent
				// as one empty string, and the reply code is EW_RD._getcomRetcode.
				string[] strList = EW_RD.getComPortList();
				virtualUI.g_comportlist = strList;
				string[] readerList = null;
				if (strList == null)
				{
					readerList = new string[1] { string.Empty };
				}
				else
				{
					readerList = strList;
				}
				ReaderListMessage<string, int, string[]> js_GetPPReaderList = new ReaderListMessage<string, int, string[]>("GetPPReaderListR", EW_RD._getcomRetcode, readerList);

				string json_GetPPReaderList = JsonConvert.SerializeObject(js_GetPPReaderList);
				Send(json_GetPPReaderList);
			}
			// Stores the requested name, or the empty string when ReaderName is missing, in both
			// virtualUI.comboBoxComPort_Text and _nameSelect before selecting. The name is kept
			// even when SelectPassPortReader fails, and the reply echoes it with that call's
			// result.
			if ((string)Obj_json["Command"] == "SelectPPReader")
			{
				object rd_SelectPPReader = null;
				numselect++;
				Console.WriteLine("SelectPPReader: " + numselect.ToString());
				if (Obj_json["ReaderName"] == null)
				{
					virtualUI.comboBoxComPort_Text = "";
					_nameSelect = "";
				}
				else 
				{
					virtualUI.comboBoxComPort_Text = (string)Obj_json["ReaderName"];
					_nameSelect = (string)Obj_json["ReaderName"];
				}
				int retselectPPreader = EW_RD.SelectPassPortReader(_nameSelect);
				rd_SelectPPReader = new ReaderNameMessage<string, int, string>("SelectPPReaderR", retselectPPreader, virtualUI.comboBoxComPort_Text);

				string json_SelectPPReader = JsonConvert.SerializeObject(rd_SelectPPReader);
				Send(json_SelectPPReader);
			}
			// Needs a reader name from an earlier selection. With _nameSelect empty it answers
			// NID_Z_SYSTEMERROR and an empty string without calling EW_RD.
			if ((string)Obj_json["Command"] == "GetPPReaderInfo")
			{
				if (_nameSelect != "")
				{
					// EW_RD.GetPPReaderInfo records its result in EW_RD._GetPPReaderInfoRetCode,
					// which becomes the reply code below.
					string PPReaderInfos = EW_RD.GetPPReaderInfo(_nameSelect);


					int errorCode = 0;
					if (_nameSelect == "" && EW_RD._GetPPReaderInfoRetCode == (int)GL_SCR.passportErrorCode.ERR_CODE_NO_DEVICE_SELECTED)
					{
						errorCode = (int)GL_SCR.passportErrorCode.NID_Z_SYSTEMERROR;
					}
					else
					{
						errorCode = EW_RD._GetPPReaderInfoRetCode;
					}
					ReaderInfoMessage<string, int, string> js_GetPPReaderInfo = new ReaderInfoMessage<string, int, string>("GetPPReaderInfoR", errorCode, PPReaderInfos);

					string json_GetPPReaderInfo = JsonConvert.SerializeObject(js_GetPPReaderInfo);
					Send(json_GetPPReaderInfo);
				}
				else {
					ReaderInfoMessage<string, int, string> js_GetPPReaderInfo1 = new ReaderInfoMessage<string, int, string>("GetPPReaderInfoR", (int)GL_SCR.passportErrorCode.NID_Z_SYSTEMERROR, "");

					string json_GetPPReaderInfo1 = JsonConvert.SerializeObject(js_GetPPReaderInfo1);
					Send(json_GetPPReaderInfo1);
				}
			}
			// Same shape as GetPPReaderInfo: the ID comes from EW_RD.getRidPW and the code from
			// EW_RD._getRidRetCode. When no reader name is set the reply is NID_Z_SYSTEMERROR.
			if ((string)Obj_json["Command"] == "GetPPReaderID")
			{
				if (_nameSelect != "")
				{
					string RidPW = EW_RD.getRidPW(_nameSelect);

					int errorCode = 0;
					if (_nameSelect == "" && EW_RD._getRidRetCode == (int)GL_SCR.passportErrorCode.ERR_CODE_NO_DEVICE_SELECTED)
					{
						errorCode = (int)GL_SCR.passportErrorCode.NID_Z_SYSTEMERROR;
					}
					else
					{
						errorCode = EW_RD._getRidRetCode;
					}
					ReaderIDMessage<string, int, string> js_GetPPReaderID = new ReaderIDMessage<string, int, string>("GetPPReaderIDR", errorCode, RidPW);

					string json_GetPPReaderID = JsonConvert.SerializeObject(js_GetPPReaderID);
					Send(json_GetPPReaderID);
				}
				else {
					ReaderIDMessage<string, int, string> js_GetPPReaderIDz = new ReaderIDMessage<string, int, string>("GetPPReaderIDR", (int)GL_SCR.passportErrorCode.NID_Z_SYSTEMERROR, "");

					string json_GetPPReaderIDz = JsonConvert.SerializeObject(js_GetPPReaderIDz);
					Send(json_GetPPReaderIDz);
				}
			}
			// Reports the auto read passport options. The three authentication values come from
			// virtualUI.checkBoxPA, checkBoxCA and checkBoxAA, which ReadPassport also overwrites,
			// so after a manual read they show the manual choices rather than AutoPPPassiveAuth
			// and its siblings.
			if ((string)Obj_json["Command"] == "GetAutoReadPPOptions")
			{

				object rd_GetAutoReadOptions = new AutoReadPPOptionsMessage<string, int, bool, bool, bool, bool, int, bool, bool, bool, int>
									("GetAutoReadPPOptionsR", (int)GL_SCR.NIDErrorCodeG.NID_OK
									, virtualUI.AutoPassportRead_flag
									, virtualUI.AutoPPEmrz
									, virtualUI.AutoPPImageFace
									, virtualUI.AutoPPExtraData
									, virtualUI.AutoPPAccessControl
									, virtualUI.checkBoxPA
									, virtualUI.checkBoxCA
									, virtualUI.checkBoxAA
									, virtualUI.PPApduType
									);

				string json_GetAutoReadOptions = JsonConvert.SerializeObject(rd_GetAutoReadOptions);
				Send(json_GetAutoReadOptions);
			}
			// Stores the auto read passport options. Booleans default to false, AccessControl to 0
			// and ApduType to 1 when missing, and a value of the wrong type makes the cast throw
			// so that no reply is sent.
			if ((string)Obj_json["Command"] == "SetAutoReadPPOptions")
			{
				// Marks the passport options as the last ones set, the counterpart of
				// SetAutoReadOptions setting the flag to true.
				RENBEVO.GL_SCR.ReadOptions_smartcard_Flag = false;
				object rd_SetAutoReadPPOptions = null;

				// MRZ reading is switched on in every case; only the other parts are optional.
				virtualUI.AutoPPMrz = true;
				if (Obj_json["AutoRead"] == null) virtualUI.AutoPassportRead_flag = false; else virtualUI.AutoPassportRead_flag = (bool)Obj_json["AutoRead"];
				if (Obj_json["eMRZRead"] == null) virtualUI.AutoPPEmrz = false; else virtualUI.AutoPPEmrz = (bool)Obj_json["eMRZRead"];
				if (Obj_json["FacePhotoRead"] == null) virtualUI.AutoPPImageFace = false; else virtualUI.AutoPPImageFace = (bool)Obj_json["FacePhotoRead"];
				if (Obj_json["ExtraDataRead"] == null) virtualUI.AutoPPExtraData = false; else virtualUI.AutoPPExtraData = (bool)Obj_json["ExtraDataRead"];
				if (Obj_json["AccessControl"] == null) virtualUI.AutoPPAccessControl = 0; else virtualUI.AutoPPAccessControl = (int)Obj_json["AccessControl"];

				// Each authentication choice is written both to its AutoPP field and to the
				// matching checkBox field that ReadPassport and GetAutoReadPPOptions also use.
				if (Obj_json["PassiveAuth"] == null) 
				{ virtualUI.AutoPPPassiveAuth = false; virtualUI.checkBoxPA = false; } 
				else
				{ virtualUI.AutoPPPassiveAuth = (bool)Obj_json["PassiveAuth"]; virtualUI.checkBoxPA = (bool)Obj_json["PassiveAuth"]; } 

				if (Obj_json["ChipAuth"] == null) 
				{ virtualUI.AutoPPChipAuth = false; virtualUI.checkBoxCA = false; } 
				else 
				{ virtualUI.AutoPPChipAuth = (bool)Obj_json["ChipAuth"]; virtualUI.checkBoxCA = (bool)Obj_json["ChipAuth"]; };

				if (Obj_json["ActiveAuth"] == null) 
				{ virtualUI.AutoPPActiveAuth = false; virtualUI.checkBoxAA = false; } 
				else 
				{ virtualUI.AutoPPActiveAuth = (bool)Obj_json["ActiveAuth"]; virtualUI.checkBoxAA = (bool)Obj_json["ActiveAuth"]; };
				if (Obj_json["ApduType"] == null) virtualUI.PPApduType =1; else virtualUI.PPApduType = (int)Obj_json["ApduType"];

				// Translates the options into data group selections: eMRZ selects DG1, face photo
				// selects DG2, and extra data selects DG11, DG12, DG13 and DG16. DG3 and DG4,
				// which ReadPassport's extra data adds, are not touched in this branch.
				if (virtualUI.AutoPPEmrz)
				{
					virtualUI.listViewBACItemDG1 = true;
				}
				else
				{
					virtualUI.listViewBACItemDG1 = false;
				}
				if (virtualUI.AutoPPExtraData)
				{
					virtualUI.listViewBACItemDG11 = true;
					virtualUI.listViewBACItemDG12 = true;
					virtualUI.listViewBACItemDG13 = true;
					virtualUI.listViewBACItemDG16 = true;
				}
				else
				{
					virtualUI.listViewBACItemDG11 = false;
					virtualUI.listViewBACItemDG12 = false;
					virtualUI.listViewBACItemDG13 = false;
					virtualUI.listViewBACItemDG16 = false;
				}
				if (virtualUI.AutoPPImageFace)
				{
					virtualUI.listViewBACItemDG2 = true;
				}
				else
				{
					virtualUI.listViewBACItemDG2 = false;
				}
				// Calls the form's PassportReadOption, then saves the options to the ini file and
				// reloads them. The reply is built after the reload, from the AutoPP fields.
				RENBEVO.GL_SCR.formMain.PassportReadOption();

				virtualUI.SaveOptionToini();
				virtualUI.LoadOptionFromini();

				rd_SetAutoReadPPOptions = new AutoReadPPOptionsMessage<string, int, bool, bool, bool, bool, int, bool, bool, bool, int>
								("SetAutoReadPPOptionsR"
								 , (int)GL_SCR.NIDErrorCodeG.NID_OK
								 , virtualUI.AutoPassportRead_flag
								 , virtualUI.AutoPPEmrz
								 , virtualUI.AutoPPImageFace
								 , virtualUI.AutoPPExtraData
								 , virtualUI.AutoPPAccessControl
								 , virtualUI.AutoPPPassiveAuth
								 , virtualUI.AutoPPChipAuth
								 , virtualUI.AutoPPActiveAuth
								  , virtualUI.PPApduType);
				string json_SetAutoReadOptions2 = JsonConvert.SerializeObject(rd_SetAutoReadPPOptions);
				Send(json_SetAutoReadOptions2);
			}

			// Starts a manual passport read. Automatic passport reading is switched off first, and
			// SendResponse_ReadPASSPORT switches it back on from the form's SetAuto_click choice.
			// With no reader name nothing is sent and automatic reading stays off.
			if ((string)Obj_json["Command"] == "ReadPassport")
			{
				EW_RD.ely_setAutoReadPassport(false);
				if (_nameSelect != "")
				{
					// The manual options overwrite the shared virtualUI fields and the checkBox
					// fields, so they also change what GetAutoReadPPOptions reports afterwards.
					virtualUI.PPRead_int_Flag = false;
					virtualUI.PPMrz = true;
					if (Obj_json["eMRZRead"] == null) virtualUI.PPEmrz = false; else virtualUI.PPEmrz = (bool)Obj_json["eMRZRead"];
					if (Obj_json["FacePhotoRead"] == null) virtualUI.PPImageFace = false; else virtualUI.PPImageFace = (bool)Obj_json["FacePhotoRead"];
					if (Obj_json["ExtraDataRead"] == null) virtualUI.PPExtraData = false; else virtualUI.PPExtraData = (bool)Obj_json["ExtraDataRead"];
					if (Obj_json["AccessControl"] == null) virtualUI.PPAccessControl = 0; else virtualUI.PPAccessControl = (int)Obj_json["AccessControl"];
					if (Obj_json["PassiveAuth"] == null) 
					{ 
					virtualUI.PPPassiveAuth = false; 
					virtualUI.checkBoxPA = false; 
					} 
					else
					{ 
					virtualUI.PPPassiveAuth = (bool)Obj_json["PassiveAuth"]; 
					virtualUI.checkBoxPA = (bool)Obj_json["PassiveAuth"];
					} 

					if (Obj_json["ChipAuth"] == null) 
					{ 
					virtualUI.PPChipAuth = false; 
					virtualUI.checkBoxCA = false; 
					} 
					else 
					{ 
					virtualUI.PPChipAuth = (bool)Obj_json["ChipAuth"]; 
					virtualUI.checkBoxCA = (bool)Obj_json["ChipAuth"];
					}

					if (Obj_json["ActiveAuth"] == null) 
					{ 
					virtualUI.PPActiveAuth = false; 
					virtualUI.checkBoxAA = false; 
					} 
					else
					{ 
					virtualUI.PPActiveAuth = (bool)Obj_json["ActiveAuth"]; 
					virtualUI.checkBoxAA = (bool)Obj_json["ActiveAuth"];
					};
					// A missing ApduType resets it to 1, the same default as SetAutoReadPPOptions.
					if (Obj_json["ApduType"] == null) virtualUI.PPApduType = 1; else virtualUI.PPApduType = (int)Obj_json["ApduType"];
					// checkBoxEnableLog, checkBoxCSV and checkBoxTA are cleared and
					// PasswordTypeMRZ is set for every read started here.
					virtualUI.checkBoxEnableLog = false;
					virtualUI.checkBoxCSV = false;
					virtualUI.PasswordTypeMRZ = true;
					virtualUI.checkBoxTA = false;
					// Exactly one of the three access control flags ends up true when
					// PPAccessControl matches an ACCESSTYPE value; any other number leaves the
					// previous flags as they were.
					switch (virtualUI.PPAccessControl)
					{
						case (int)ACCESSTYPE.AUTOMAIIC:
							virtualUI.AccessControlAuto = true;
							virtualUI.AccessControlBAC = false;
							virtualUI.AccessControlPACE = false;
							break;
						case (int)ACCESSTYPE.PACE:
							virtualUI.AccessControlPACE = true;
							virtualUI.AccessControlAuto = false;
							virtualUI.AccessControlBAC = false;
							break;
						case (int)ACCESSTYPE.BAC:
							virtualUI.AccessControlBAC = true;
							virtualUI.AccessControlPACE = false;
							virtualUI.AccessControlAuto = false;
							break;
					}
					if (virtualUI.PPEmrz)
					{
						virtualUI.listViewBACItemDG1 = true;
					}
					else
					{
						virtualUI.listViewBACItemDG1 = false;
					}
					// Unlike the auto options, manual extra data also selects DG3 and DG4.
					if (virtualUI.PPExtraData)
					{
						virtualUI.listViewBACItemDG3 = true;
						virtualUI.listViewBACItemDG4 = true;
						virtualUI.listViewBACItemDG11 = true;
						virtualUI.listViewBACItemDG12 = true;
						virtualUI.listViewBACItemDG13 = true;
						virtualUI.listViewBACItemDG16 = true;
					}
					else
					{
						virtualUI.listViewBACItemDG3 = false;
						virtualUI.listViewBACItemDG4 = false;
						virtualUI.listViewBACItemDG11 = false;
						virtualUI.listViewBACItemDG12 = false;
						virtualUI.listViewBACItemDG13 = false;
						virtualUI.listViewBACItemDG16 = false;
					}
					if (virtualUI.PPImageFace)
					{
						virtualUI.listViewBACItemDG2 = true;
					}
					else
					{
						virtualUI.listViewBACItemDG2 = false;
					}
					// The options are saved to and reloaded from the ini file before the read
					// starts.
					virtualUI.SaveOptionToini();
					virtualUI.LoadOptionFromini();

					// The reply name is set before the read begins, because
					// SendResponse_ReadPASSPORT takes it from this field.
					_Message_respone = "ReadPassportR";
					RENBEVO.GL_SCR._Gl_myTimer.StartProgressPassport();
					// The MRZ string returned by EW_RD.ReadMRZ is handed to
					// GL_SCR.ELyctis.ReadMrz. No reply is sent from here; the passport reply is
					// built by SendResponse_ReadPASSPORT.
					string mrzs = EW_RD.ReadMRZ(_nameSelect);
					GL_SCR.ELyctis.ReadMrz(mrzs);
				}
			}
		}

		
			#endregion

		#region Socket Message UNTEAGET CMD
		/// <summary>
		/// Answers three commands with FUNC_NOT_SUPPORT, so they get a reply instead of silence.
		/// Every other command is ignored here.
		/// </summary>
		protected void OnMessageSocket_FUNC_NOT_SUPPORT(JObject Obj_json)
		{
			// NOT_SUPPORT
			if ((string)Obj_json["Command"] == "GetMrzCamera")
			{
				object rd_GetMrzCamera = new StatusMessage<string, int>
									("GetMrzCameraR", (int)GL_SCR.NIDErrorCodeG.FUNC_NOT_SUPPORT);
				string json_GetMrzCamera = JsonConvert.SerializeObject(rd_GetMrzCamera);
				Send(json_GetMrzCamera);
			}

			if ((string)Obj_json["Command"] == "GetMrzScanner")
			{
				object rd_GetMrzScanner = new StatusMessage<string, int>
									("GetMrzScannerR", (int)GL_SCR.NIDErrorCodeG.FUNC_NOT_SUPPORT);
				string json_GetMrzScanner = JsonConvert.SerializeObject(rd_GetMrzScanner);
				Send(json_GetMrzScanner);
			}

			if ((string)Obj_json["Command"] == "ReadBankCard")
			{
				object rd_ReadBankCard = new StatusMessage<string, int>
									("ReadBankCardR", (int)GL_SCR.NIDErrorCodeG.FUNC_NOT_SUPPORT);
				string json_ReadBankCard = JsonConvert.SerializeObject(rd_ReadBankCard);
				Send(json_ReadBankCard);
			}
		}
		#endregion

		#region Init Object NID/Passport

		/// <summary>
		/// Sends the ID card result. It first records the code in RDNIDLib.RDDll.ErrorCode and
		/// sends a final progress event: 100 with NID_OK on success, otherwise one more than the
		/// last progress with NID_UNDEFINED_ERROR. The photo goes out as Base64, or as an empty
		/// string when it is null, and Z mode adds the S text field.
		/// </summary>
		public void SendResponse_ReadCard(string CMDName, string NIDNumber, string NIDText, string NIDAText, byte[] bytesPhoto, string DataStext, int errorCode)
		{

			// Set before sending, so GL_SCR.sendSuccess reads true once a reply for this read has
			// been built.
			RENBEVO.GL_SCR.sendSuccess = true;
			RDNIDLib.RDDll.ErrorCode = errorCode;
            if (errorCode == (int)GL_SCR.NIDErrorCodeG.NID_OK)
            {
                OnCardLoadProgress(100, (int)GL_SCR.NIDErrorCodeG.NID_OK);
            }
            else 
            {
                OnCardLoadProgress(_Progress+1, (int)GL_SCR.NIDErrorCodeG.NID_UNDEFINED_ERROR);
                _Progress = 0;
            }
            string base64PicString = "";
			if (bytesPhoto != null)
			{
				base64PicString =  Convert.ToBase64String(bytesPhoto);
			}
			object js_ReadCadObj = null;
			if (GL_SCR.Z_Mode == false)
			{
				js_ReadCadObj = new IDCardMessage<string, int, string, string, string, string>
					(CMDName, errorCode, NIDNumber, NIDText, NIDAText, base64PicString);
			}
			if (GL_SCR.Z_Mode == true)
			{
				js_ReadCadObj = new IDCardZMessage<string, int, string, string, string, string, string>
					(CMDName, errorCode, NIDNumber, NIDText, NIDAText, DataStext, base64PicString);
			}

			string json_ReadCadObj = JsonConvert.SerializeObject(js_ReadCadObj);
			Send(json_ReadCadObj);
			// Clears the busy flag of the matching read type: "ReadIDCardR" frees manual reads and
			// "AutoReadIDCardE" frees automatic ones. Other names leave both flags alone.
			if (CMDName == "ReadIDCardR") readerBusy_flag = false;
			if (CMDName == "AutoReadIDCardE") { 
				RENBEVO.GL_SCR.autoReading_flag = false;
			}
			if (RENBEVO.GL_SCR.debugFlag) Console.WriteLine("SendResponse: Success");
		}

		

		/// <summary>
		/// Builds the passport reply. The checkDigit field holds the decoded '#' string of the eMRZ
		/// if present, else of the printed MRZ, and missing optional data groups are filled with
		/// empty-string records. After sending, the shared result fields on virtualUI are reset and
		/// automatic passport reading is restored.
		/// </summary>
		public void SendResponse_ReadPASSPORT(string MRZ, string eMRZ, object[] objOptional, byte[] bytesPhoto_Face, int errorCode)
		{
			string checkDigit = "";
			numinfo = 0;
			numselect = 0;
            if (errorCode == (int)GL_SCR.NIDErrorCodeG.NID_OK)
            {
                OnCardLoadProgressPass(100, (int)GL_SCR.NIDErrorCodeG.NID_OK);
            }
            else
            {
                OnCardLoadProgressPass(_Progress_PP + 1, (int)GL_SCR.NIDErrorCodeG.NID_UNDEFINED_ERROR);
                _Progress_PP = 0;
            }
			// Stops the passport progress timer that ReadPassport and onAutoReadPassport started.
			RENBEVO.GL_SCR._Gl_myTimer.StopProgressPassport();
			// A non-empty eMRZ wins, and the printed MRZ is decoded only when eMRZ is empty or
			// null. A null eMRZ is also replaced by the empty string for the reply.
			if (eMRZ != "")
			{
				if (eMRZ != null)
				{
					checkDigit = MRZParse(eMRZ);
				}
				else
				{
					if (eMRZ == null)
					{
						eMRZ = "";
					}
					if (MRZ != "")
					{
						checkDigit = MRZParse(MRZ);
						if (MRZ == null)
						{
							MRZ = "";
						}
					}
				}
			}
			else
			{
				if (MRZ != "")
				{
					checkDigit = MRZParse(MRZ);
				}
			}

			string base64PicString = "";
			if (bytesPhoto_Face != null)
			{
				base64PicString = Convert.ToBase64String(bytesPhoto_Face);
			}

			// A null array is replaced by 17 empty slots, so the lookups at 11, 12, 13 and 16
			// below find null instead of failing.
			if (objOptional == null)
			{
				objOptional = new object[17];
			}
			// The access control result is copied only when it is positive; -1 and 0 are sent as
			// 0. A result of 0 while AutoPPAccessControl is also 0 overrides errorCode with
			// ERR_CODE_FAIL_CHECK_SECURITY_PROTOCOL, even if the read reported NID_OK.
			int accesscontrol_Result = 0;
			if (virtualUI.Accesscontrol_Result > 0) { accesscontrol_Result = virtualUI.Accesscontrol_Result; }
			else if (virtualUI.Accesscontrol_Result == 0 && virtualUI.AutoPPAccessControl == 0)
			{
				errorCode = (int)GL_SCR.passportErrorCode.ERR_CODE_FAIL_CHECK_SECURITY_PROTOCOL;
			}
			else if (virtualUI.Accesscontrol_Result == -1) { accesscontrol_Result = 0; }
			
			// A null check digit string on virtualUI is sent as empty.
			if (virtualUI.str_MrzCheckDigit == null) { virtualUI.str_MrzCheckDigit = ""; }
			// Empty data groups are made by blanking the shared GL_SCR.ELyctis records in place,
			// so the reply keeps the same JSON shape whether or not a group was read. The DG16
			// slot gets a new one-element array.
			if (objOptional[11] == null) 
			{
				GL_SCR.ELyctis.clDG11.FullName = "";
				GL_SCR.ELyctis.clDG11.PersonalNumber = "";
				GL_SCR.ELyctis.clDG11.FullDateOfBirth = "";
				GL_SCR.ELyctis.clDG11.PlaceOfBirth = "";
				GL_SCR.ELyctis.clDG11.Address = "";
				GL_SCR.ELyctis.clDG11.PhoneNumber = "";
				GL_SCR.ELyctis.clDG11.Profession = "";
				GL_SCR.ELyctis.clDG11.Title = "";
				GL_SCR.ELyctis.clDG11.PersonalSummary = "";
				GL_SCR.ELyctis.clDG11.OtherValidTDNumbers = "";
				GL_SCR.ELyctis.clDG11.CustodyInfo = "";
				objOptional[11] = GL_SCR.ELyctis.clDG11;
			}
			if (objOptional[12] == null)
			{
				GL_SCR.ELyctis.clDG12.IssuingAuthority = "";
				GL_SCR.ELyctis.clDG12.DateOfIssue = "";
				GL_SCR.ELyctis.clDG12.EndorsementsAndObservations = "";
				GL_SCR.ELyctis.clDG12.TaxExitRequirements = "";
				GL_SCR.ELyctis.clDG12.DocPersoDateAndTime = "";
				GL_SCR.ELyctis.clDG12.SerNumOfPersoSystem = "";
				objOptional[12] = GL_SCR.ELyctis.clDG12;
			}
			if (objOptional[13] == null)
			{
				GL_SCR.ELyctis.clDG13.Height = "";
				GL_SCR.ELyctis.clDG13.FullNameThai = "";
				objOptional[13] = GL_SCR.ELyctis.clDG13;
			}
			if (objOptional[16] == null)
			{
				GL_SCR.ELyctis.clDG16 = new OBNENO.DataGroup16[1];
				GL_SCR.ELyctis.clDG16[0] = new OBNENO.DataGroup16();
				GL_SCR.ELyctis.clDG16[0].DateRecordPersonToNotify = "";
				GL_SCR.ELyctis.clDG16[0].NamePersonToNotify = "";
				GL_SCR.ELyctis.clDG16[0].TelephonePersonToNotify = "";
				GL_SCR.ELyctis.clDG16[0].AddressPersonToNotify = "";
				objOptional[16] = GL_SCR.ELyctis.clDG16[0];
			}

			// While FrmInspection is the active form no passport reply is sent, but the reset
			// steps below still run.
			if (RENBEVO.GL_SCR.FormActive != "FrmInspection")
			{
				object js_ReadPassportObj = new PassportMessage<string, int, string, string, string, int, int, int, int, string, object, object, object, object, string>
					(_Message_respone
					, errorCode
					, MRZ
					, checkDigit
					, virtualUI.str_MrzCheckDigit
					, accesscontrol_Result
					, virtualUI.PA_Result
					, virtualUI.CA_Result
					, virtualUI.AA_Result
					, eMRZ
					, objOptional[11]
					, objOptional[12]
					, objOptional[13]
					, objOptional[16]
					, base64PicString
					);

				string json_SendResponse_ReadPASSPORT = JsonConvert.SerializeObject(js_ReadPassportObj);
				Send(json_SendResponse_ReadPASSPORT);
			}
			

			// Clears the per-read results on virtualUI so that values from this read cannot appear
			// in the next one.
			virtualUI.Optional = null;
			objOptional = null;
			virtualUI.str_MrzCheckDigit = "";
			virtualUI.Accesscontrol_Result = 0;
			virtualUI.PA_Result = 0;
			virtualUI.CA_Result = 0;
			virtualUI.AA_Result = 0;

			// Restores automatic passport reading to the form's SetAuto_click setting after each
			// passport reply, undoing the false set when the read began.
			EW_RD.ely_setAutoReadPassport(RENBEVO.GL_SCR.formMain.SetAuto_click);
			if (RENBEVO.GL_SCR.debugFlag) Console.WriteLine("SendResponse: Success");

		}
		#endregion

		#region event Publish

		/// <summary>
		///  Reading error code getting
		/// </summary>
		/// <param name="message"></param>
		/// <param name="BitOption"></param>
		/// <param name="connectReturn"></param>
		public void Read(string message, int BitOption, int connectReturn)
		{
			// Reads the parts of an ID card chosen by BitOption after connectCard has returned
			// connectReturn. A connect failure is reported at once with that code. Otherwise the
			// text parts are read first, then the photo, then S text in Z mode, and every path
			// after a successful connect disconnects the card before returning.
			Console.WriteLine("***********Read(message:" + message + ", BitOption:" + BitOption.ToString() + ", connectReturn:" + connectReturn.ToString() + ")");
			bool AutoReadState = RENBEVO.GL_SCR.Autoread;
			string NIDNumber = "";
			string NIDText = "";
			string NIDAText = "";
			byte[] bytesPhoto = null;
			string DataStext = "";
			_RetCode = connectReturn;
			// A connectCard result of 0 means the card connected.
			if (connectReturn == 0)//ok
			{
				NIDNumber = "";
				NIDText = "";
				bytesPhoto = null;
				// With no parts requested, the card is released and an empty success reply goes
				// out with code 0.
				if (BitOption == 0x00)
				{
					RDNIDLib.RDDll.disconnectCard();
					_myTimer.StopTimer();
					SendResponse_ReadCard(message, "", "", "", null, "", 0);
				}
				else
				{

					// When 0x10 is set, the text and ID number are cut from the single A text read
					// instead of reading the card again: the first 23 '#'-separated fields form
					// the text, and field 0 is the ID number.
					if ((BitOption & 0x10) != 0x00)    // A Text
					{
						NIDAText = ReadNID_AText(message);

						string[] response = null;
						if (NIDAText != null)
						{
							response = NIDAText.Split('#');
						}
						if ((BitOption & 0x02) != 0x00)    // AText 
						{
							if (response != null)
							{
								// Joins fields 0 to 22 back with '#', so the text reply is the A
								// text cut down to its first 23 fields.
								NIDText = string.Join("#", response, 0, 23);
							}
						}
						else
						{
							// In this branch, text is returned only when both 0x02 and 0x10 are
							// requested.
							NIDText = "";//AText must exists with text
						}
						if ((BitOption & 0x01) != 0x00)    // ID number
						{
							if (response != null)
							{
								NIDNumber = response[0];//ID number must in AText
							}
						}
						else
						{
							NIDNumber = "";
						}
						// ReadNID_AText has already reported a failed read, so Read only releases
						// the card and stops.
						if (RDNIDLib.RDDll.ErrorCode != 0x00)
						{
							RDNIDLib.RDDll.disconnectCard();
							return;
						}
					}
					else if ((BitOption & 0x02) != 0x00)    // Text 
					{
						// Without A text, the ID number is taken from field 0 of the text read, so
						// no separate number read is needed.
						NIDText = ReadNID_Text(message);
						string[] response = null;
						if (NIDText != null)
						{
							response = NIDText.Split('#');
						}
						if ((BitOption & 0x01) != 0x00)    // ID number
						{
							if (response != null)
							{
								NIDNumber = response[0];
							}
						}
						else
						{
							NIDNumber = "";
						}
						if (RDNIDLib.RDDll.ErrorCode != 0)
						{
							RDNIDLib.RDDll.disconnectCard();
							return;
						}

					}
					else if ((BitOption & 0x01) != 0x00)   // NIDNumber
					{
						// Only the number is requested, so it is read on its own.
						NIDNumber = ReadNID_Number(message);
						if (RDNIDLib.RDDll.ErrorCode != 0)
						{
							RDNIDLib.RDDll.disconnectCard();
							return;
						}
					}

					// The photo is read as raw bytes, and SendResponse_ReadCard turns it into
					// Base64.
					if ((BitOption & 0x04) != 0x00)       // Picture 
					{
						bytesPhoto = ReadNID_Photo(message);

						if (RDNIDLib.RDDll.ErrorCode != 0)
						{
							RDNIDLib.RDDll.disconnectCard();
							return;
						}
					}


					if ((BitOption & 0x08) != 0x00)       // StText 

					{
						// The S text bit is acted on only in Z mode; in N mode it is skipped and
						// DataStext stays empty.
						if (GL_SCR.Z_Mode == true)
						{
							DataStext = ReadNID_SText(message);
							if (RDNIDLib.RDDll.ErrorCode != 0)
							{
								RDNIDLib.RDDll.disconnectCard();
								return;
							}
						}
					}

					// The reply carries _RetCode, the successful connect result, as its code, and
					// then the card is released.
					SendResponse_ReadCard(message, NIDNumber, NIDText, NIDAText, bytesPhoto, DataStext, _RetCode);
					RENBEVO.GL_SCR.sendSuccess = true;
					RDNIDLib.RDDll.disconnectCard();
				}
			}
			else
			{
				// The connect failed, so the card was never opened and is not disconnected; the
				// reply carries the connect code and empty data.
				_myTimer.StopTimer();
				SendResponse_ReadCard(message, NIDNumber, NIDText, NIDAText, bytesPhoto, DataStext, _RetCode);
			}
		}


		/// <summary>
		/// Collects the property names of jsObj into jsonList, then passes each name from
		/// commandList that is not among them to jsObj.Add.
		/// </summary>
		private void chack_jsparameter(JObject jsObj, string[] commandList)
		{
			int i = 0;
			// Sized to the property count, which is also the number of names the loop below
			// writes.
			string[] jsonList = new string[jsObj.Count];
			JArray jsonParameterArray = new JArray();
			jsonParameterArray.Add(jsObj);
			foreach (JObject item in jsonParameterArray.Children<JObject>())
			{
				foreach (JProperty obj in item.Properties())
				{
					// get key
					if (RENBEVO.GL_SCR.debugFlag) Console.WriteLine(obj.Name);
					jsonList[i] = obj.Name;
					i++;
				}
			}
			for (int j = 0; j < commandList.Length; j++)
			{
				if (Array.IndexOf(jsonList, commandList[j]) == -1)
				{
					jsObj.Add(commandList[j]);
				}
			}
		}

		/// <summary>
		/// Reads the ID number. On a library error, or an empty answer, it stops the timer, sends
		/// the failure reply itself with the library's ErrorCode and returns null.
		/// </summary>
		private string ReadNID_Number(string message)
		{
			string NIDResult = "";

			NIDResult = RDNIDLib.RDDll.getNIDNumber();

			if (RDNIDLib.RDDll.ErrorCode != 0)
			{
				_myTimer.StopTimer();
				SendResponse_ReadCard(message, "", "", "", null, "", RDNIDLib.RDDll.ErrorCode);
				return null;
			}
			else if (NIDResult != "")
			{
				return NIDResult;
			}
			else
			{
				_myTimer.StopTimer();
				SendResponse_ReadCard(message, "", "", "", null, "", RDNIDLib.RDDll.ErrorCode);
				return null;
			}
		}
		/// <summary>
		/// Same pattern as ReadNID_Number for the text from GetNIDData.
		/// </summary>
		private string ReadNID_Text(string message)
		{
			string NIDResult = "";

			NIDResult = RDNIDLib.RDDll.GetNIDData();
			if (RDNIDLib.RDDll.ErrorCode != 0)
			{
				_myTimer.StopTimer();
				SendResponse_ReadCard(message, "", "", "", null, "", RDNIDLib.RDDll.ErrorCode);
				return null;
			}
			else if (NIDResult != "")
			{
				return NIDResult;
			}
			else
			{
				_myTimer.StopTimer();
				SendResponse_ReadCard(message, "", "", "", null, "", RDNIDLib.RDDll.ErrorCode);
				return null;
			}
		}
		/// <summary>
		/// Same pattern for the photo, where null rather than the empty string counts as no data.
		/// </summary>
		private byte[] ReadNID_Photo(string message)
		{
			byte[] NIDResult = null;
			NIDResult = RDNIDLib.RDDll.GetNIDPicture();
			if (RDNIDLib.RDDll.ErrorCode != 0)
			{
				_myTimer.StopTimer();
				SendResponse_ReadCard(message, "", "", "", null, "", RDNIDLib.RDDll.ErrorCode);
				return null;
			}
			else if (NIDResult != null)
			{
				return NIDResult;
			}
			else
			{
				_myTimer.StopTimer();
				SendResponse_ReadCard(message, "", "", "", null, "", RDNIDLib.RDDll.ErrorCode);
				return null;
			}
		}
		/// <summary>
		/// Same pattern for the S text from GetSTextZD.
		/// </summary>
		private string ReadNID_SText(string message)
		{
			string NIDResult = "";
			NIDResult = RDNIDLib.RDDll.GetSTextZD();
			if (RDNIDLib.RDDll.ErrorCode != 0)
			{
				_myTimer.StopTimer();
				SendResponse_ReadCard(message, "", "", "", null, "", RDNIDLib.RDDll.ErrorCode);
				return null;
			}
			else if (NIDResult != "")
			{
				return NIDResult;
			}
			else
			{
				_myTimer.StopTimer();
				SendResponse_ReadCard(message, "", "", "", null, "", RDNIDLib.RDDll.ErrorCode);
				return null;
			}
		}
		/// <summary>
		/// 卡片资料面【数字、文字和照片】、预留栏位及影像资料
		/// </summary>
		/// <param name="message"></param>
		/// <returns></returns>
		private string ReadNID_AText(string message)
		{
			// Same pattern for the A text from GetAText.
			string NIDResult = "";
			NIDResult = RDNIDLib.RDDll.GetAText();
			if (RDNIDLib.RDDll.ErrorCode != 0)
			{
				_myTimer.StopTimer();
				SendResponse_ReadCard(message, "", "", "", null, "", RDNIDLib.RDDll.ErrorCode);
				return null;
			}
			else if (NIDResult != "")
			{
				return NIDResult;
			}
			else
			{
				_myTimer.StopTimer();
				SendResponse_ReadCard(message, "", "", "", null, "", RDNIDLib.RDDll.ErrorCode);
				return null;
			}
		}
		#endregion


		#region MRZ UNTEAGET functions

		/// <summary>
		/// Decodes a 90-character MRZ of three 30-character lines into 11 '#'-separated fields:
		/// document code, issuing code, name, surname, card number, nationality, birth date, sex,
		/// expiry date and two optional fields. Filler '&lt;' is trimmed from the end and turned
		/// into spaces inside a field, and input too short for any Substring makes it return the
		/// empty string.
		/// </summary>
		public string TD1Decode(string MRZ)
		{
			try
			{
				string TD1_line1 = MRZ.Substring(0, 30);
				string TD1_line2 = MRZ.Substring(30, 30);
				string TD1_line3 = MRZ.Substring(60, 30);
				int scanlen = 0;

				/* doucment_code		*/
				string document_code = TD1_line1.Substring(0, 2).TrimEnd('<');
				/* issuing_country		*/
				string Issuing_code = TD1_line1.Substring(2, 3).TrimEnd('<');
				/* cardNumber			*/
				string cardNumber = TD1_line1.Substring(5, 9).TrimEnd('<');
				// Any '<' left inside the number after trimming the trailing ones becomes a space.
				cardNumber = cardNumber.Replace('<', ' ');

				/* Optional1			*/
				string Optional1 = TD1_line1.Substring(15, 15).TrimEnd('<');
				Optional1 = Optional1.Replace('<', ' ');

				/* date_of_birth		*/
				string date_of_birth = TD1_line2.Substring(0, 6);
				/* sex					*/
				string sex = TD1_line2.Substring(7, 1);
				/* Expiry_date			*/
				string Expiry_date = TD1_line2.Substring(8, 6);
				/* nationality			*/
				string nationality = TD1_line2.Substring(15, 3).TrimEnd('<');
				/* Optional2			*/
				string Optional2 = TD1_line2.Substring(18, 11).TrimEnd('<');
				Optional2 = Optional2.Replace('<', ' ');
				/* name					*/
				string name_line = TD1_line3.Substring(0, 30).TrimEnd('<');
				string name = "";
				string surname = "";

				// The name line is split at the last run of two or more '<' found by scanChar: the
				// part before it is reported as name and the rest as surname. For "AAA<<BBB<CC"
				// scanChar returns 5, giving name "AAA" and surname "BBB CC".
				if (name_line.Contains("<<") == true)
				{
					scanlen = scanChar(name_line, '<', 1);
					name = name_line.Substring(0, scanlen).TrimEnd('<');
					name = name.Replace('<', ' ');

					surname = name_line.Substring(scanlen, name_line.Length - scanlen);
					surname = surname.Replace('<', ' ');
				}
				else
				{
					// Without a double '<', the whole line is the name and the surname is empty.
					name = name_line;
					name = name.Replace('<', ' ');
					surname = "";
				}

				// The fields are joined in this fixed order; Optional2 is the 11th field, and only
				// this decoder has it.
				return document_code + "#" + Issuing_code + "#" + name + "#" + surname
								+ "#" + cardNumber + "#" + nationality + "#" + date_of_birth
								+ "#" + sex + "#" + Expiry_date + "#" + Optional1 + "#" + Optional2;

			}
			catch (Exception)
			{
				return string.Empty;
			}
		}

		public string TD2Decode(string MRZ)
		{
			try
			{
				string TD2_line1 = MRZ.Substring(0, 36);
				string TD2_line2 = MRZ.Substring(36, 36);

				int scanlen = 0;

				/* doucment_code		*/
				string document_code = TD2_line1.Substring(0, 2).TrimEnd('<');
				/* issuing_country		*/
				string Issuing_code = TD2_line1.Substring(2, 3).TrimEnd('<');
				/* name					*/
				string name_line = TD2_line1.Substring(5, 31).TrimEnd('<');
				string name = "";
				string surname = "";

				if (name_line.Contains("<<") == true)
				{
					scanlen = scanChar(name_line, '<', 1);
					name = name_line.Substring(0, scanlen).TrimEnd('<');
					name = name.Replace('<', ' ');

					surname = name_line.Substring(scanlen, name_line.Length - scanlen);
					surname = surname.Replace('<', ' ');
				}
				else
				{
					name = name_line;
					name = name.Replace('<', ' ');
					surname = "";
				}

				/* cardNumber			*/
				string cardNumber = TD2_line2.Substring(0, 9).TrimEnd('<');
				cardNumber = cardNumber.Replace('<', ' ');
				/* nationality			*/
				string nationality = TD2_line2.Substring(10, 3).TrimEnd('<');
				/* date_of_birth		*/
				string date_of_birth = TD2_line2.Substring(13, 6);
				/* sex					*/
				string sex = TD2_line2.Substring(20, 1);
				/* Expiry_date			*/
				string Expiry_date = TD2_line2.Substring(21, 6);
				/* Optional				*/
				string Optional = TD2_line2.Substring(28, 7).TrimEnd('<');
				Optional = Optional.Replace('<', ' ');


				return document_code + "#" + Issuing_code + "#" + name + "#" + surname
								+ "#" + cardNumber + "#" + nationality + "#" + date_of_birth
								+ "#" + sex + "#" + Expiry_date + "#" + Optional;
			}
			catch (Exception)
			{
				return string.Empty;
			}
		}

		/// <summary>
		/// Decodes an 88-character MRZ of two 44-character lines. The field order and name split
		/// match TD2Decode, but the name field is 39 characters long.
		/// </summary>
		public string TD3Decode(string MRZ)
		{
			try
			{
				string TD3_line1 = MRZ.Substring(0, 44);
				string TD3_line2 = MRZ.Substring(44, 44);

				int scanlen = 0;

				/* doucment_code		*/
				string document_code = TD3_line1.Substring(0, 2).TrimEnd('<');
				/* issuing_country		*/
				string Issuing_code = TD3_line1.Substring(2, 3).TrimEnd('<');
				/* name					*/
				string name_line = TD3_line1.Substring(5, 39).TrimEnd('<');
				string name = "";
				string surname = "";

				if (name_line.Contains("<<") == true)
				{
					scanlen = scanChar(name_line, '<', 1);
					name = name_line.Substring(0, scanlen).TrimEnd('<');
					name = name.Replace('<', ' ');

					surname = name_line.Substring(scanlen, name_line.Length - scanlen);
					surname = surname.Replace('<', ' ');
				}
				else
				{
					name = name_line;
					name = name.Replace('<', ' ');
					surname = "";
				}

				/* cardNumber			*/
				string cardNumber = TD3_line2.Substring(0, 9).TrimEnd('<');
				cardNumber = cardNumber.Replace('<', ' ');
				/* nationality			*/
				string nationality = TD3_line2.Substring(10, 3).TrimEnd('<');
				/* date_of_birth		*/
				string date_of_birth = TD3_line2.Substring(13, 6);
				/* sex					*/
				string sex = TD3_line2.Substring(20, 1);
				/* Expiry_date			*/
				string Expiry_date = TD3_line2.Substring(21, 6);
				/* Optional				*/
				string Optional = TD3_line2.Substring(28, 14).TrimEnd('<');
				Optional = Optional.Replace('<', ' ');

				return document_code + "#" + Issuing_code + "#" + name + "#" + surname
								+ "#" + cardNumber + "#" + nationality + "#" + date_of_birth
								+ "#" + sex + "#" + Expiry_date + "#" + Optional;
			}
			catch (Exception)
			{
				return string.Empty;
			}
		}
		/// <summary>
		/// Same layout as TD3Decode, used for an 88-character MRZ that starts with 'V'; only the
		/// optional field differs.
		/// </summary>
		public string MRVADecode(string MRZ)
		{
			try
			{
				string TD3_line1 = MRZ.Substring(0, 44);
				string TD3_line2 = MRZ.Substring(44, 44);
				int scanlen = 0;

				/* doucment_code		*/
				string document_code = TD3_line1.Substring(0, 2).TrimEnd('<');
				/* issuing_country		*/
				string Issuing_code = TD3_line1.Substring(2, 3).TrimEnd('<');
				/* name					*/
				string name_line = TD3_line1.Substring(5, 39).TrimEnd('<');
				string name = "";
				string surname = "";

				if (name_line.Contains("<<") == true)
				{
					scanlen = scanChar(name_line, '<', 1);
					name = name_line.Substring(0, scanlen).TrimEnd('<');
					name = name.Replace('<', ' ');

					surname = name_line.Substring(scanlen, name_line.Length - scanlen);
					surname = surname.Replace('<', ' ');
				}
				else
				{
					name = name_line;
					name = name.Replace('<', ' ');
					surname = "";
				}

				/* cardNumber			*/
				string cardNumber = TD3_line2.Substring(0, 9).TrimEnd('<');
				cardNumber = cardNumber.Replace('<', ' ');
				/* nationality			*/
				string nationality = TD3_line2.Substring(10, 3).TrimEnd('<');
				/* date_of_birth		*/
				string date_of_birth = TD3_line2.Substring(13, 6);
				/* sex					*/
				string sex = TD3_line2.Substring(20, 1);
				/* Expiry_date			*/
				string Expiry_date = TD3_line2.Substring(21, 6);
				/* Optional				*/
				string Optional = TD3_line2.Substring(28, TD3_line2.Length - 28).TrimEnd('<');
				Optional = Optional.Replace('<', ' ');

				return document_code + "#" + Issuing_code + "#" + name + "#" + surname
								+ "#" + cardNumber + "#" + nationality + "#" + date_of_birth
								+ "#" + sex + "#" + Expiry_date + "#" + Optional;
			}
			catch (Exception)
			{
				return string.Empty;
			}
		}
		public string MRVBDecode(string MRZ)
		{
			try
			{
				string TD2_line1 = MRZ.Substring(0, 36);
				string TD2_line2 = MRZ.Substring(36, 36);

				int scanlen = 0;

				/* doucment_code		*/
				string document_code = TD2_line1.Substring(0, 2).TrimEnd('<');
				/* issuing_country		*/
				string Issuing_code = TD2_line1.Substring(2, 3).TrimEnd('<');
				/* name					*/
				string name_line = TD2_line1.Substring(5, 31).TrimEnd('<');
				string name = "";
				string surname = "";

				if (name_line.Contains("<<") == true)
				{
					scanlen = scanChar(name_line, '<', 1);
					name = name_line.Substring(0, scanlen).TrimEnd('<');
					name = name.Replace('<', ' ');

					surname = name_line.Substring(scanlen, name_line.Length - scanlen);
					surname = surname.Replace('<', ' ');
				}
				else
				{
					name = name_line;
					name = name.Replace('<', ' ');
					surname = "";
				}

				/* cardNumber			*/
				string cardNumber = TD2_line2.Substring(0, 9).TrimEnd('<');
				cardNumber = cardNumber.Replace('<', ' ');
				/* nationality			*/
				string nationality = TD2_line2.Substring(10, 3).TrimEnd('<');
				/* date_of_birth		*/
				string date_of_birth = TD2_line2.Substring(13, 6);
				/* sex					*/
				string sex = TD2_line2.Substring(20, 1);
				/* Expiry_date			*/
				string Expiry_date = TD2_line2.Substring(21, 6);
				/* Optional				*/
				string Optional = TD2_line2.Substring(28, TD2_line2.Length - 28).TrimEnd('<');
				// For a 36-character line that is the 8 characters from position 28 to 35.
				Optional = Optional.Replace('<', ' ');

				return document_code + "#" + Issuing_code + "#" + name + "#" + surname
								+ "#" + cardNumber + "#" + nationality + "#" + date_of_birth
								+ "#" + sex + "#" + Expiry_date + "#" + Optional;
			}
			catch (Exception)
			{
				return string.Empty;
			}
		}
		/// <summary>
		/// Chooses a decoder by total length and first character: 90 goes to TD1Decode; 88 goes to
		/// MRVADecode if it starts with 'V', else TD3Decode; 72 goes to MRVBDecode for 'V', else
		/// TD2Decode. Any other length, or null, yields the empty string.
		/// </summary>
		private string MRZParse(string MRZ)
		{
			string direcstate = "";
			if (MRZ != null)
			{
				// Only the first character matters; it picks the MRV decoders for the 88 and 72
				// lengths.
				direcstate = MRZ.Substring(0, 1);
			}

			string MRZCheckDigit = "";
			if (MRZ != null)
			{
				switch (MRZ.Length)
				{
					case 90:
						MRZCheckDigit = TD1Decode(MRZ);
						break;
					case 88:
						if (direcstate == "V")
						{
							MRZCheckDigit = MRVADecode(MRZ);
						}
						else
						{
							MRZCheckDigit = TD3Decode(MRZ);
						}
						break;
					case 72:
						if (direcstate == "V")
						{
							MRZCheckDigit = MRVBDecode(MRZ);
						}
						else
						{
							MRZCheckDigit = TD2Decode(MRZ);
						}
						break;
					default:
						MRZCheckDigit = "";
						break;
				}
			}

			return MRZCheckDigit;

		}

		/// <summary>
		/// Returns the index of the first character after the last run of more than charLen
		/// consecutive Chartxt characters, or 0 when there is none. With charLen 1 and
		/// "AB&lt;&lt;C&lt;&lt;D" the runs end at 4 and 7, so it returns 7; a run at the very end,
		/// with nothing after it, is not counted.
		/// </summary>
		private int scanChar(string TxtInput, char Chartxt, int charLen)
		{
			char[] inputChar = TxtInput.ToCharArray();
			int count = 0;
			int scanCharStart = 0;
			int resultChar = 0;

			foreach (char charScan in inputChar)
			{
				// Counts the length of the current run of Chartxt.
				if (charScan == Chartxt) { scanCharStart++; }
				else
				{
					// A run ends at a different character. If the run was longer than charLen,
					// that character's index is kept, so later runs overwrite earlier ones.
					if(scanCharStart>charLen) { resultChar = count; }

					scanCharStart = 0;
				}
				count++;
			}
			return resultChar;
		}

		#endregion

		#region MyRegion AgentStatus
		/*Callback Functions AgentStatus */
		public void OnCardstatus(string readerName, int Cardstatus)
		{
			// Turns a card status change into a CardStatusChangeE event, and nothing is sent while
			// GL_SCR.sendstatusCard is true. With GL_SCR.blockEventDup on, an event equal to the
			// last status stored for that reader is dropped, events from readers other than
			// ReaderName_selected are dropped, and the stored status is updated after sending.
			// Exceptions are shown in a message box rather than thrown.
			try
			{
				if (!GL_SCR.sendstatusCard)
				{
					if (GL_SCR.blockEventDup == true)
					{
						bool readstate1 = true;
						// Scans LastReaderNameCard and LaststatusCard as parallel arrays; the
						// extra step at i == Length marks that no matching pair was found.
						for (int i = 0; i <= GL_SCR.LastReaderNameCard.Length; i++)
						{
							if (i == GL_SCR.LastReaderNameCard.Length)
							{
								readstate1 = true;
							}
							else if (Cardstatus == GL_SCR.LaststatusCard[i] && readerName == GL_SCR.LastReaderNameCard[i])
							{
								readstate1 = false;
								break;
							}

						}

						if (readstate1 == false)
						{

							return;
						}
						else
						{
							// With duplicate blocking on, no event is sent while no reader is
							// selected.
							if (GL_SCR.ReaderName_selected == null)
							{
								return;
							}

							if (readerName != GL_SCR.ReaderName_selected)
							{
								return;
							}


							ReaderNameMessage<string, int, string> rd_CardstatusError = new ReaderNameMessage<string, int, string>
												("CardStatusChangeE", Cardstatus, readerName);
							string json_CardstatusError = JsonConvert.SerializeObject(rd_CardstatusError);
							Send(json_CardstatusError);

							// Stores the new status. An existing entry for this reader is updated
							// in place; otherwise the first slot holding "" takes the reader and
							// its status. For example, if slot 0 already holds this reader, slot 0
							// is overwritten, while a new reader goes to the first empty slot.
							for (int i1 = 0; i1 <= GL_SCR.LastReaderNameCard.Length; i1++)
							{
								if (i1 == GL_SCR.LastReaderNameCard.Length)
								{
									int empty = Array.IndexOf(GL_SCR.LastReaderNameCard, "");
									GL_SCR.LastReaderNameCard[empty] = readerName;
									GL_SCR.LaststatusCard[empty] = Cardstatus;
								}
								else
								{
									if (readerName == GL_SCR.LastReaderNameCard[i1])
									{
										GL_SCR.LastReaderNameCard[i1] = readerName;
										GL_SCR.LaststatusCard[i1] = Cardstatus;
										break;
									}
								}
							}
						}
					}
					else
					{
						// Without duplicate blocking, a null ReaderName_selected lets events from
						// every reader through; otherwise only the selected reader's events are
						// sent.
						if (GL_SCR.ReaderName_selected != null)
						{
							if (readerName != GL_SCR.ReaderName_selected)
							{
								return;
							}
						}
						ReaderNameMessage<string, int, string> rd_CardstatusError = new ReaderNameMessage<string, int, string>
											("CardStatusChangeE", Cardstatus, readerName);
						string json_CardstatusError = JsonConvert.SerializeObject(rd_CardstatusError);
						Send(json_CardstatusError);
					}
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message);
			}
		}

		/// <summary>
		/// Forwards a passport reader status change as PPStatusChangeE unless FrmInspection is the
		/// active form or GL_SCR.sendstatusCard is set. Send errors are shown in a message box.
		/// </summary>
		public void OnPassStatus(string readerName, int Cardstatus)
		{
			if (RENBEVO.GL_SCR.FormActive != "FrmInspection")
			{
				if (!GL_SCR.sendstatusCard)
				{
					try
					{
						
						ReaderNameMessage<string, int, string> rd_CardstatusError = new ReaderNameMessage<string, int, string>
											("PPStatusChangeE", Cardstatus, readerName);
						string json_CardstatusError = JsonConvert.SerializeObject(rd_CardstatusError);
						Send(json_CardstatusError);

					}
					catch (Exception ex)
					{
						MessageBox.Show(ex.Message);
					}
				}
			}
		}

		/// <summary>
		/// Announces an automatically selected card reader as AutoSelectReaderE, but only while the
		/// web page is connected.
		/// </summary>
		public void onAutoSelectReader(string readerName, int intCardInsert)
		{
			if (GL_SCR.WebpageOnline)
			{
				try
				{
					ReaderNameMessage<string, int, string> js_AUTOSelectReader = new ReaderNameMessage<string, int, string>
										("AutoSelectReaderE", intCardInsert, readerName);
					string json_AUTOSelectReader = JsonConvert.SerializeObject(js_AUTOSelectReader);
					Send(json_AUTOSelectReader);

				}
				catch (Exception ex)
				{
					MessageBox.Show(ex.Message);
				}
			}
		}

        /// <summary>
        /// Sends a ReadingProgressE event. Values above 100 are capped, so 130 is sent and stored
        /// as 100, and the stored value is what SendResponse_ReadCard adds one to on failure.
        /// </summary>
        public void OnCardLoadProgress(int progress, int status)
        {
            if (progress > 100)
            {
                progress = 100;
            }
            _Progress = progress;
            ProgressMessage<string, int, int> js_ReadingProgress = new ProgressMessage<string, int, int>
                                ("ReadingProgressE", status, progress);
            string json_CardLoadProgressEvt = JsonConvert.SerializeObject(js_ReadingProgress);
            Send(json_CardLoadProgressEvt);
            if (RENBEVO.GL_SCR.debugFlag) Console.WriteLine("LoadProgress: " + progress.ToString() + "%");
        }
        /// <summary>
        /// Passport version of OnCardLoadProgress that sends PPReadingProgressE. It stores the
        /// capped value even when FrmInspection is active and nothing is sent, and any send error
        /// is ignored.
        /// </summary>
        public void OnCardLoadProgressPass(int progress, int status)
        {
            if (progress > 100)
            {
                progress = 100;
            }
            _Progress_PP = progress;
			try {
				if (RENBEVO.GL_SCR.FormActive != "FrmInspection") {
					ProgressMessage<string, int, int> js_ReadingProgress = new ProgressMessage<string, int, int>
												("PPReadingProgressE", status, progress);
					string json_CardLoadProgressEvt = JsonConvert.SerializeObject(js_ReadingProgress);
					Send(json_CardLoadProgressEvt);
					if (RENBEVO.GL_SCR.debugFlag) Console.WriteLine("LoadProgress: " + progress.ToString() + "%");
				}
			} catch { }
            
        }

		/// <summary>
		/// With auto passport reading on and FrmInspection not active, records ReaderName as the
		/// passport reader, selects it and reports the result as AutoSelectPPReaderE.
		/// </summary>
		public void onAutoSelectPPReader(string ReaderName)
		{
			if (virtualUI.AutoPassportRead_flag)
			{
				if (RENBEVO.GL_SCR.FormActive != "FrmInspection")
				{
					try
					{
						_nameSelect = ReaderName;
						int retselectPPreader = EW_RD.SelectPassPortReader(ReaderName);
						ReaderNameMessage<string, int, string> dsp_AUTOSelectPPReader = new ReaderNameMessage<string, int, string>
											("AutoSelectPPReaderE", retselectPPreader, ReaderName);
						string json_AUTOSelectPPReader = JsonConvert.SerializeObject(dsp_AUTOSelectPPReader);
						Send(json_AUTOSelectPPReader);
					}
					catch (Exception ex)
					{
						MessageBox.Show(ex.Message);
					}
				}
			
			}
		}


		/// <summary>
		/// Sends AutoSelectPPReaderE with code 0 and an empty name, while still storing the given
		/// name in _nameSelect.
		/// </summary>
		public void onAutoSelectPPReader_CardLeave(string ReaderName)
		{
			if (virtualUI.AutoPassportRead_flag)
			{
				if (RENBEVO.GL_SCR.FormActive != "FrmInspection")
				{
					try
					{
						_nameSelect = ReaderName;
						ReaderNameMessage<string, int, string> dsp_AUTOSelectPPReader = new ReaderNameMessage<string, int, string>
											("AutoSelectPPReaderE", 0,"");
						string json_AUTOSelectPPReader = JsonConvert.SerializeObject(dsp_AUTOSelectPPReader);
						Send(json_AUTOSelectPPReader);
					}
					catch (Exception ex)
					{
						MessageBox.Show(ex.Message);
					}
				}
				
			}
		}
		/// <summary>
		/// Starts an automatic passport read from the stored AutoPP options. Auto read is paused,
		/// data groups and access control are set as in SetAutoReadPPOptions, and the options pass
		/// through the ini file. The read runs only if the reader can be selected; otherwise
		/// nothing is sent and automatic reading stays paused.
		/// </summary>
		public void onAutoReadPassport(string readerPass)
		{
			EW_RD.ely_setAutoReadPassport(false);
			virtualUI.PPRead_int_Flag = false;
			if (virtualUI.AutoPPEmrz)
			{
				virtualUI.listViewBACItemDG1 = true;
			}
			else
			{
				virtualUI.listViewBACItemDG1 = false;
			}
			if (virtualUI.AutoPPExtraData)
			{
				virtualUI.listViewBACItemDG11 = true;
				virtualUI.listViewBACItemDG12 = true;
				virtualUI.listViewBACItemDG13 = true;
				virtualUI.listViewBACItemDG16 = true;
			}
			else
			{
				virtualUI.listViewBACItemDG11 = false;
				virtualUI.listViewBACItemDG12 = false;
				virtualUI.listViewBACItemDG13 = false;
				virtualUI.listViewBACItemDG16 = false;
			}
			if (virtualUI.AutoPPImageFace)
			{
				virtualUI.listViewBACItemDG2 = true;
			}
			else
			{
				virtualUI.listViewBACItemDG2 = false;
			}
			switch (virtualUI.AutoPPAccessControl)
			{
				case (int)ACCESSTYPE.AUTOMAIIC:
					virtualUI.AccessControlAuto = true;
					virtualUI.AccessControlBAC = false;
					virtualUI.AccessControlPACE = false;
					break;
				case (int)ACCESSTYPE.PACE:
					virtualUI.AccessControlPACE = true;
					virtualUI.AccessControlAuto = false;
					virtualUI.AccessControlBAC = false;
					break;
				case (int)ACCESSTYPE.BAC:
					virtualUI.AccessControlBAC = true;
					virtualUI.AccessControlPACE = false;
					virtualUI.AccessControlAuto = false;
					break;
			}
			virtualUI.PasswordTypeMRZ = true;
			// Copies the auto authentication choices into the checkBox fields, replacing any
			// values that ReadPassport or SetAutoReadPPOptions left there.
			virtualUI.checkBoxPA = virtualUI.AutoPPPassiveAuth;
			virtualUI.checkBoxCA = virtualUI.AutoPPChipAuth;
			virtualUI.checkBoxAA = virtualUI.AutoPPActiveAuth;

			virtualUI.SaveOptionToini();
			virtualUI.LoadOptionFromini();
			// A return of 0 from SelectPassPortReader is the only case that starts the read.
			if (EW_RD.SelectPassPortReader(readerPass) == 0)
			{
				// Replies for this read are named AutoReadPassportE, which keeps them apart from
				// manual ReadPassportR replies.
				_Message_respone = "AutoReadPassportE";
				RENBEVO.GL_SCR._Gl_myTimer.StartProgressPassport();
				string mrzs = EW_RD.ReadMRZ(readerPass);
				GL_SCR.ELyctis.ReadMrz(mrzs);
			}

		}
		#endregion
	}
}
