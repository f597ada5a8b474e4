/*
 * Maps a native result code to a short constant name in English or a sentence in Thai, chosen by
 * the Language value. Codes with no case, such as -14 and -17, give "" in both languages.
 */
namespace RDNIDWRAPPER
{
    /// <summary>
    /// Stateless helper; it can turn the RDDll.ErrorCode left by the wrapper calls into text.
    /// </summary>
    internal class RDERROR
    {
        /// <summary>
        /// ภาษาที่ใช้แสดงข้อความเออเร่อ
        /// </summary>
        public enum Language
        {
            EN,
            TH
        }

        /// <summary>
        /// แสดงข้อความความผิดพลาด
        /// </summary>
        public static string getErrorMessage(int ErrorCode, Language language)
        {
            string TEXT = "";
            string TEXT_EN = "";
            string TEXT_TH = "";
            // Every case fills both texts, and the language is chosen only afterwards.
            switch (ErrorCode)
            {
                case 0:
                    TEXT_EN = "NID_SUCCESS";
                    TEXT_TH = "ทำางานเสร็จสิ้น";
                    break;
                case -1:
                    TEXT_EN = "NID_INTERNAL_ERROR";
                    TEXT_TH = "เกิดข้อผิดพลาดภายในระบบ";
                    break;
                // -2 is the value that GetReaderInfo reports as "NL" and that GetRidDD treats as
                // an empty reader ID when every byte is 0.
                case -2:
                    TEXT_EN = "NID_INVALID_LICENSE";
                    TEXT_TH = "เครื่องอ่านนี้ใช้ไม่ได้เพราะใบอนุญาตไม่ถูกต้อง";
                    break;
                case -3:
                    TEXT_EN = "NID_READER_NOT_FOUND";
                    TEXT_TH = "ไม่พบเครื่องอ่านบัตร";
                    break;
                case -4:
                    TEXT_EN = "NID_CONNECTION_ERROR";
                    TEXT_TH = "ไม่สามารถติดต่อกับบัตรได้";
                    break;
                case -5:
                    TEXT_EN = "NID_GET_PHOTO_ERROR";
                    TEXT_TH = "ไม่สามารถอ่านรูปภาพถ่ายใบหน้าได้";
                    break;
                case -6:
                    TEXT_EN = "NID_GET_TEXT_ERROR";
                    TEXT_TH = "ไม่สามารถอ่านข้อมูลตัวอักษรได้";
                    break;
                case -7:
                    TEXT_EN = "NID_INVALID_CARD";
                    TEXT_TH = "บัตรที่อ่านไม่ใช่บัตรประชาชน";
                    break;
                case -8:
                    TEXT_EN = "NID_UNKNOWN_CARD_VERSION";
                    TEXT_TH = "ไม่รองรับการใช้งานกับบัตรประชาชนรุ่นนี้";
                    break;
                case -9:
                    TEXT_EN = "NID_DISCONNECTION_ERROR";
                    TEXT_TH = "ไม่สามารถยกเลิกการเชื่อมต่อกับเครื่องอ่านบัตรได้";
                    break;
                case -10:
                    TEXT_EN = "NID_INIT_ERROR";
                    TEXT_TH = "ยังไม่ได้เรียกใชงานฟังก์ชัน OpenLibNID เพื่อเริ่มต้นการทำงานให้กับ Library";
                    break;
                case -11:
                    TEXT_EN = "NID_READER_NOT_SUPPORT";
                    TEXT_TH = "ไม่รองรับการใช้งานกับเครื่องอ่านนี้ หรือ ไม่พบเครื่องอ่านบัตร";
                    break;
                case -12:
                    TEXT_EN = "NID_LICENSE_FILE_ERROR";
                    TEXT_TH = "ไม่พบแฟ้มใบอนุญาตหรือแฟ้มใบอนุญาตเสียหาย";
                    break;
                case -13:
                    TEXT_EN = "NID_Parameter Error";
                    TEXT_TH = "พารามิเตอร์ผิดพลาด";
                    break;
                case -15:
                    TEXT_EN = "NID_INTERNET_ERROR";
                    TEXT_TH = "ไม่สามารถติดต่ออินเตอร์เน็ตได้";
                    break;
                case -16:
                    TEXT_EN = "NID_CARD_NOT_FOUND";
                    TEXT_TH = "ไม่พบบัตรที่เครื่องอ่าน";
                    break;
                case -18:
                    TEXT_EN = "NID_LICENSE_UPDATE_ERROR";
                    TEXT_TH = "อัปเดตแฟ้มใบอนุญาติไม่สำเร็จ";
                    break;
                case -19:
                    TEXT_EN = "NID_READER_SELECTION_ERROR";
                    TEXT_TH = "เลือกเครื่องอ่านไม่ได้";
                    break;
                // Unknown codes leave both texts empty, so the method returns "" for them.
                default:
                    break;
            }

            // A Language value other than EN or TH, for example an int cast to the enum, leaves
            // TEXT as "".
            if (language == Language.EN) TEXT = TEXT_EN;
            if (language == Language.TH) TEXT = TEXT_TH;

            return TEXT;
        }
    }
}
