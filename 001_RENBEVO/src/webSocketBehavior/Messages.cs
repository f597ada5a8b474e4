/*
 * Defines the reply and event payloads the agent serializes to JSON for the web page: a generic
 * base carrying Message and Status, and one subclass per message group that adds that group's
 * fields. Every field type is a generic parameter, so the sending code picks the value types at
 * each call. Each JSON key is the exact field name, casing included. Because every constructor is
 * positional and many arguments share a type, swapping two of them still compiles and silently
 * writes values under the wrong keys.
 */
namespace webSocketBehavior
{
    // The JSON messages sent to the web page. Each public field is a key the page reads; the
    // constructor takes them in order, Message and Status first.

    /// <summary>Replies with a status only; the base of the others</summary>
    public class StatusMessage<T1, T2>
    {
        /// <summary>
        /// Order -3 and -2 sit below the order Json.NET gives members that set none, so Message is
        /// written first and Status second, ahead of every subclass field.
        /// </summary>
        [Newtonsoft.Json.JsonProperty(Order = -3)]
        public T1 Message;
        [Newtonsoft.Json.JsonProperty(Order = -2)]
        public T2 Status;

        public StatusMessage(T1 message, T2 status)
        {
            this.Message = message;
            this.Status = status;
        }
    }

    /// <summary>AgentStatusE</summary>
    public class AgentStatusMessage<T1, T2, T3> : StatusMessage<T1, T2>
    {
        /// <summary>
        /// When T3 is a class rather than a primitive, Json.NET writes AgentInfo as a nested JSON
        /// object.
        /// </summary>
        public T3 AgentInfo;

        public AgentStatusMessage(T1 message, T2 status, T3 agentInfo) : base(message, status)
        {
            this.AgentInfo = agentInfo;
        }
    }

    /// <summary>SetAgentModeR</summary>
    public class AgentModeMessage<T1, T2, T3> : StatusMessage<T1, T2>
    {
        public T3 AgentMode;

        public AgentModeMessage(T1 message, T2 status, T3 agentMode) : base(message, status)
        {
            this.AgentMode = agentMode;
        }
    }

    /// <summary>Get/SetAutoReadOptionsR</summary>
    public class AutoReadOptionsMessage<T1, T2, T3, T4, T5, T6, T7> : StatusMessage<T1, T2>
    {
        /// <summary>
        /// The keys are the IDCardMessage field names with Read appended, so IDNumber becomes
        /// IDNumberRead; AutoRead has no counterpart there.
        /// </summary>
        public T3 AutoRead;
        public T4 IDNumberRead;
        public T5 IDTextRead;
        public T6 IDPhotoRead;
        public T7 IDATextRead;

        /// <summary>
        /// The value arguments follow the field order, with IDATextRead last, whereas IDCardMessage
        /// takes IDAText before IDPhoto; copy the argument order from the class in hand, not from a
        /// sibling.
        /// </summary>
        public AutoReadOptionsMessage(T1 message, T2 status, T3 autoRead, T4 iDNumberRead, T5 iDTextRead, T6 iDPhotoRead, T7 iDATextRead) : base(message, status)
        {
            this.AutoRead = autoRead;
            this.IDNumberRead = iDNumberRead;
            this.IDTextRead = iDTextRead;
            this.IDPhotoRead = iDPhotoRead;
            this.IDATextRead = iDATextRead;
        }
    }

    /// <summary>Get/SetAutoReadOptionsR in Z mode</summary>
    public class AutoReadOptionsZMessage<T1, T2, T3, T4, T5, T6, T7, T8> : StatusMessage<T1, T2>
    {
        public T3 AutoRead;
        public T4 IDNumberRead;
        public T5 IDTextRead;
        public T6 IDPhotoRead;
        /// <summary>
        /// IDSTextRead is the only key this Z variant adds. It comes before IDATextRead, so the
        /// seventh constructor argument is IDATextRead in the plain class but IDSTextRead here.
        /// </summary>
        public T7 IDSTextRead;
        public T8 IDATextRead;

        public AutoReadOptionsZMessage(T1 message, T2 status, T3 autoRead, T4 iDNumberRead, T5 iDTextRead, T6 iDPhotoRead, T7 iDSTextRead, T8 iDATextRead) : base(message, status)
        {
            this.AutoRead = autoRead;
            this.IDNumberRead = iDNumberRead;
            this.IDTextRead = iDTextRead;
            this.IDPhotoRead = iDPhotoRead;
            this.IDSTextRead = iDSTextRead;
            this.IDATextRead = iDATextRead;
        }
    }

    /// <summary>GetReaderListR, GetPPReaderListR</summary>
    public class ReaderListMessage<T1, T2, T3> : StatusMessage<T1, T2>
    {
        /// <summary>
        /// A single class serves both the ID card and the passport reader lists; the shape of the
        /// list is left entirely to T3.
        /// </summary>
        public T3 ReaderList;

        public ReaderListMessage(T1 message, T2 status, T3 readerList) : base(message, status)
        {
            this.ReaderList = readerList;
        }
    }

    /// <summary>reader selection and card status events</summary>
    public class ReaderNameMessage<T1, T2, T3> : StatusMessage<T1, T2>
    {
        /// <summary>
        /// Reader selection and card status events carry the same single field and differ only in
        /// their Message string.
        /// </summary>
        public T3 ReaderName;

        public ReaderNameMessage(T1 message, T2 status, T3 readerName) : base(message, status)
        {
            this.ReaderName = readerName;
        }
    }

    /// <summary>GetReaderInfoR, GetPPReaderInfoR</summary>
    public class ReaderInfoMessage<T1, T2, T3> : StatusMessage<T1, T2>
    {
        public T3 ReaderInfo;

        public ReaderInfoMessage(T1 message, T2 status, T3 readerInfo) : base(message, status)
        {
            this.ReaderInfo = readerInfo;
        }
    }

    /// <summary>GetLicenseInfoR</summary>
    public class LicenseInfoMessage<T1, T2, T3> : StatusMessage<T1, T2>
    {
        public T3 LicenseInfo;

        public LicenseInfoMessage(T1 message, T2 status, T3 licenseInfo) : base(message, status)
        {
            this.LicenseInfo = licenseInfo;
        }
    }

    /// <summary>GetSoftwareInfoR</summary>
    public class SoftwareInfoMessage<T1, T2, T3> : StatusMessage<T1, T2>
    {
        public T3 SoftwareInfo;

        public SoftwareInfoMessage(T1 message, T2 status, T3 softwareInfo) : base(message, status)
        {
            this.SoftwareInfo = softwareInfo;
        }
    }

    /// <summary>GetReaderIDR, GetPPReaderIDR</summary>
    public class ReaderIDMessage<T1, T2, T3> : StatusMessage<T1, T2>
    {
        /// <summary>
        /// Like ReaderInfo, LicenseInfo and SoftwareInfo above, this is a single-payload reply, and
        /// the PP-prefixed names reuse the same class, so the page tells ID card replies from
        /// passport replies by Message alone.
        /// </summary>
        public T3 ReaderID;

        public ReaderIDMessage(T1 message, T2 status, T3 readerID) : base(message, status)
        {
            this.ReaderID = readerID;
        }
    }

    /// <summary>Get/SetAutoReadPPOptionsR</summary>
    public class AutoReadPPOptionsMessage<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11> : StatusMessage<T1, T2>
    {
        public T3 AutoRead;
        /// <summary>
        /// The key is written with a lower-case e, matching eMRZ in PassportMessage; the page has
        /// to use that casing.
        /// </summary>
        public T4 eMRZRead;
        public T5 FacePhotoRead;
        public T6 ExtraDataRead;
        public T7 AccessControl;
        public T8 PassiveAuth;
        public T9 ChipAuth;
        public T10 ActiveAuth;
        /// <summary>
        /// ApduType and ExtraDataRead have no same-named passport field. The other flags mirror
        /// PassportMessage: FacePhotoRead maps to FacePhoto, and AccessControl, PassiveAuth,
        /// ChipAuth and ActiveAuth keep their names.
        /// </summary>
        public T11 ApduType;

        public AutoReadPPOptionsMessage(T1 message, T2 status, T3 autoRead, T4 eMRZRead, T5 facePhotoRead, T6 extraDataRead, T7 accessControl, T8 passiveAuth, T9 chipAuth, T10 activeAuth, T11 apduType) : base(message, status)
        {
            this.AutoRead = autoRead;
            this.eMRZRead = eMRZRead;
            this.FacePhotoRead = facePhotoRead;
            this.ExtraDataRead = extraDataRead;
            this.AccessControl = accessControl;
            this.PassiveAuth = passiveAuth;
            this.ChipAuth = chipAuth;
            this.ActiveAuth = activeAuth;
            this.ApduType = apduType;
        }
    }

    /// <summary>ReadingProgressE, PPReadingProgressE</summary>
    public class ProgressMessage<T1, T2, T3> : StatusMessage<T1, T2>
    {
        /// <summary>
        /// Both progress events use this class; T3 carries the progress value and Message tells
        /// which event it is.
        /// </summary>
        public T3 Progress;

        public ProgressMessage(T1 message, T2 status, T3 progress) : base(message, status)
        {
            this.Progress = progress;
        }
    }

    /// <summary>ReadIDCardR, AutoReadIDCardE</summary>
    public class IDCardMessage<T1, T2, T3, T4, T5, T6> : StatusMessage<T1, T2>
    {
        public T3 IDNumber;
        public T4 IDText;
        public T5 IDAText;
        public T6 IDPhoto;

        public IDCardMessage(T1 message, T2 status, T3 iDNumber, T4 iDText, T5 iDAText, T6 iDPhoto) : base(message, status)
        {
            this.IDNumber = iDNumber;
            this.IDText = iDText;
            this.IDAText = iDAText;
            this.IDPhoto = iDPhoto;
        }
    }

    /// <summary>ReadIDCardR, AutoReadIDCardE in Z mode</summary>
    public class IDCardZMessage<T1, T2, T3, T4, T5, T6, T7> : StatusMessage<T1, T2>
    {
        public T3 IDNumber;
        public T4 IDText;
        public T5 IDAText;
        public T6 IDSText;
        public T7 IDPhoto;

        /// <summary>
        /// The Z variant inserts IDSText between IDAText and IDPhoto, so the photo moves from the
        /// sixth constructor argument to the seventh.
        /// </summary>
        public IDCardZMessage(T1 message, T2 status, T3 iDNumber, T4 iDText, T5 iDAText, T6 iDSText, T7 iDPhoto) : base(message, status)
        {
            this.IDNumber = iDNumber;
            this.IDText = iDText;
            this.IDAText = iDAText;
            this.IDSText = iDSText;
            this.IDPhoto = iDPhoto;
        }
    }

    /// <summary>ReadPassportR, AutoReadPassportE</summary>
    public class PassportMessage<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, T13, T14, T15> : StatusMessage<T1, T2>
    {
        public T3 MRZ;
        public T4 PPText;
        public T5 MRZCheckDigit;
        public T6 AccessControl;
        public T7 PassiveAuth;
        public T8 ChipAuth;
        public T9 ActiveAuth;
        public T10 eMRZ;
        public T11 DG11;
        public T12 DG12;
        public T13 DG13;
        public T14 DG16;
        public T15 FacePhoto;

        /// <summary>
        /// Thirteen payload values follow Message and Status, in field order. The data group fields
        /// are DG11, DG12, DG13 and then DG16, so no argument exists for any group in between.
        /// </summary>
        public PassportMessage(T1 message, T2 status, T3 mRZ, T4 pPText, T5 mRZCheckDigit, T6 accessControl, T7 passiveAuth, T8 chipAuth, T9 activeAuth, T10 eMRZ, T11 dG11, T12 dG12, T13 dG13, T14 dG16, T15 facePhoto) : base(message, status)
        {
            this.MRZ = mRZ;
            this.PPText = pPText;
            this.MRZCheckDigit = mRZCheckDigit;
            this.AccessControl = accessControl;
            this.PassiveAuth = passiveAuth;
            this.ChipAuth = chipAuth;
            this.ActiveAuth = activeAuth;
            this.eMRZ = eMRZ;
            this.DG11 = dG11;
            this.DG12 = dG12;
            this.DG13 = dG13;
            this.DG16 = dG16;
            this.FacePhoto = facePhoto;
        }
    }
}
