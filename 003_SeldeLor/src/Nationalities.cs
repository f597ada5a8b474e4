/*
 * Builds an in-memory lookup table of nationality records from a JSON array embedded as a string
 * constant, and answers queries for one record by its code. The constructor parses the whole array
 * once through Newtonsoft.Json into a list owned by the instance. Lookups then scan that list in
 * order and return the first exact match, or null. Each record carries a code, an English name, an
 * Arabic name and a telephone code. Adding or changing a nationality means editing the JSON text,
 * keeping every entry valid JSON so the constructor can still parse it.
 */
using System.Collections.Generic;
using System.Linq;

namespace SeldeLor
{
    /// <summary>
    /// Keeps one parsed copy of the nationality list per instance, so each construction pays the
    /// full parse cost again. The class exposes only the code lookup and offers no way to add,
    /// remove or reorder entries after construction. Its code keys are not uniform in length: most
    /// are three letters, but "D" and "D&lt;&lt;" also appear. Several codes carry the same country
    /// data; for example "D", "D&lt;&lt;" and "DEU" all resolve to Germany with telephone code 49.
    /// The one-letter and bracketed forms must be passed exactly as written to be found.
    /// </summary>
    public class Nationalities
    {
        /// <summary>
        /// Set only in the constructor and then read by the lookup. Because it is readonly, the
        /// reference cannot be swapped later, but the list it holds is an ordinary mutable List.
        /// Entries stay in the order they appear in the JSON text, and that order decides which
        /// entry a lookup returns when two entries share a code.
        /// </summary>
        readonly List<Nationality> _allItems;
        private string allNationalitiesJson = @"[
    {
        ""Code"":""ABW"",
        ""Name"":""Aruba"",
        ""ArabicName"":""آروبا"",
        ""TelCode"":297
    },
    {
        ""Code"":""AFG"",
        ""Name"":""Afghanistan"",
        ""ArabicName"":""أفغانستان"",
        ""TelCode"":93
    },
    {
        ""Code"":""AGO"",
        ""Name"":""Angola"",
        ""ArabicName"":""أنجولا"",
        ""TelCode"":244
    },
    {
        ""Code"":""AIA"",
        ""Name"":""Anguilla"",
        ""ArabicName"":""أنجويلا"",
        ""TelCode"":2641
    },
    {
        ""Code"":""ALB"",
        ""Name"":""Albania"",
        ""ArabicName"":""ألبانيا"",
        ""TelCode"":355
    },
    {
        ""Code"":""AND"",
        ""Name"":""Andorra"",
        ""ArabicName"":""اندورا"",
        ""TelCode"":376
    },
    {
        ""Code"":""ARE"",
        ""Name"":""United Arab Emirates"",
        ""ArabicName"":""الإمارات العربية المتحدة"",
        ""TelCode"":971
    },
    {
        ""Code"":""ARG"",
        ""Name"":""Argentina"",
        ""ArabicName"":""الارجنتين"",
        ""TelCode"":54
    },
    {
        ""Code"":""ARM"",
        ""Name"":""Armenia"",
        ""ArabicName"":""ارمينيا"",
        ""TelCode"":374
    },
    {
        ""Code"":""ASM"",
        ""Name"":""American Samoa"",
        ""ArabicName"":""ساموا الأمريكية"",
        ""TelCode"":684
    },
    {
        ""Code"":""ATG"",
        ""Name"":""Antigua and Barbuda"",
        ""ArabicName"":""انتيجوا و باربودا"",
        ""TelCode"":2681
    },
    {
        ""Code"":""AUS"",
        ""Name"":""Australia"",
        ""ArabicName"":""استراليا"",
        ""TelCode"":61
    },
    {
        ""Code"":""AUT"",
        ""Name"":""Austria"",
        ""ArabicName"":""النمسا"",
        ""TelCode"":43
    },
    {
        ""Code"":""AZE"",
        ""Name"":""Azerbaijan"",
        ""ArabicName"":""اذربيجان"",
        ""TelCode"":994
    },
    {
        ""Code"":""BDI"",
        ""Name"":""Burundi"",
        ""ArabicName"":""بوروندى"",
        ""TelCode"":257
    },
    {
        ""Code"":""BEL"",
        ""Name"":""Belgium"",
        ""ArabicName"":""بلجيكا"",
        ""TelCode"":32
    },
    {
        ""Code"":""BEN"",
        ""Name"":""Benin"",
        ""ArabicName"":""بنين"",
        ""TelCode"":229
    },
    {
        ""Code"":""BFA"",
        ""Name"":""Burkina Faso"",
        ""ArabicName"":""بوركينا"",
        ""TelCode"":226
    },
    {
        ""Code"":""BGD"",
        ""Name"":""Bangladesh"",
        ""ArabicName"":""بنجلاديش"",
        ""TelCode"":880
    },
    {
        ""Code"":""BGR"",
        ""Name"":""Bulgaria"",
        ""ArabicName"":""بلغاريا"",
        ""TelCode"":359
    },
    {
        ""Code"":""BHR"",
        ""Name"":""Bahrain"",
        ""ArabicName"":""البحرين"",
        ""TelCode"":973
    },
    {
        ""Code"":""BHS"",
        ""Name"":""Bahamas"",
        ""ArabicName"":""جزر البهاما"",
        ""TelCode"":1242
    },
    {
        ""Code"":""BIH"",
        ""Name"":""Bosnia and Herzegovina"",
        ""ArabicName"":""البوسنة"",
        ""TelCode"":387
    },
    {
        ""Code"":""BLR"",
        ""Name"":""Belarus"",
        ""ArabicName"":""بيلاروس"",
        ""TelCode"":375
    },
    {
        ""Code"":""BLZ"",
        ""Name"":""Belize"",
        ""ArabicName"":""بليز"",
        ""TelCode"":501
    },
    {
        ""Code"":""BMU"",
        ""Name"":""Bermuda"",
        ""ArabicName"":""برمودا"",
        ""TelCode"":441
    },
    {
        ""Code"":""BOL"",
        ""Name"":""Bolivia"",
        ""ArabicName"":""بوليفيا"",
        ""TelCode"":591
    },
    {
        ""Code"":""BRA"",
        ""Name"":""Brazil"",
        ""ArabicName"":""البرازيل"",
        ""TelCode"":55
    },
    {
        ""Code"":""BRB"",
        ""Name"":""Barbados"",
        ""ArabicName"":""باربادوس"",
        ""TelCode"":1246
    },
    {
        ""Code"":""BRD"",
        ""Name"":""Barbados"",
        ""ArabicName"":""باربادوس"",
        ""TelCode"":1246
    },
    {
        ""Code"":""BRN"",
        ""Name"":""Brunei"",
        ""ArabicName"":""بروناى"",
        ""TelCode"":673
    },
    {
        ""Code"":""BTN"",
        ""Name"":""Bhutan"",
        ""ArabicName"":""بوتان"",
        ""TelCode"":975
    },
    {
        ""Code"":""BWA"",
        ""Name"":""Botswana"",
        ""ArabicName"":""بوتسوانا"",
        ""TelCode"":267
    },
    {
        ""Code"":""CAF"",
        ""Name"":""Central African Republic"",
        ""ArabicName"":""جمهورية وسط أفريقيا"",
        ""TelCode"":236
    },
    {
        ""Code"":""CAN"",
        ""Name"":""Canada"",
        ""ArabicName"":""كندا"",
        ""TelCode"":1112
    },
    {
        ""Code"":""CHE"",
        ""Name"":""Switzerland"",
        ""ArabicName"":""سويسرا"",
        ""TelCode"":41
    },
    {
        ""Code"":""CHL"",
        ""Name"":""Chile"",
        ""ArabicName"":""تشيلي"",
        ""TelCode"":56
    },
    {
        ""Code"":""CHN"",
        ""Name"":""China"",
        ""ArabicName"":""الصين"",
        ""TelCode"":86
    },
    {
        ""Code"":""CIV"",
        ""Name"":""Cote Divoire"",
        ""ArabicName"":""كوت دي فوار"",
        ""TelCode"":225
    },
    {
        ""Code"":""CMR"",
        ""Name"":""Cameroon"",
        ""ArabicName"":""الكاميرون"",
        ""TelCode"":237
    },
    {
        ""Code"":""COD"",
        ""Name"":""Democratic Republic of Congo"",
        ""ArabicName"":""جمهورية الكونغو الديمقراطية"",
        ""TelCode"":416
    },
    {
        ""Code"":""COG"",
        ""Name"":""Congo"",
        ""ArabicName"":""الكنغو"",
        ""TelCode"":242
    },
    {
        ""Code"":""COK"",
        ""Name"":""Cook Islands"",
        ""ArabicName"":""جزر كوك"",
        ""TelCode"":682
    },
    {
        ""Code"":""COL"",
        ""Name"":""Colombia"",
        ""ArabicName"":""كولومبيا"",
        ""TelCode"":57
    },
    {
        ""Code"":""COM"",
        ""Name"":""Comoros Islands"",
        ""ArabicName"":""جزر القمر"",
        ""TelCode"":2691
    },
    {
        ""Code"":""CPV"",
        ""Name"":""Cape Verde Islands"",
        ""ArabicName"":""كاب فيرد"",
        ""TelCode"":238
    },
    {
        ""Code"":""CRI"",
        ""Name"":""Costa Rica"",
        ""ArabicName"":""كوستاريكا"",
        ""TelCode"":506
    },
    {
        ""Code"":""CUB"",
        ""Name"":""Cuba"",
        ""ArabicName"":""كوبا"",
        ""TelCode"":53
    },
    {
        ""Code"":""CXR"",
        ""Name"":""Christmas Island"",
        ""ArabicName"":""جزيرة كريسماس"",
        ""TelCode"":1061
    },
    {
        ""Code"":""CYM"",
        ""Name"":""Cayman Islands"",
        ""ArabicName"":""جزر كايمان"",
        ""TelCode"":345
    },
    {
        ""Code"":""CYP"",
        ""Name"":""Cyprus"",
        ""ArabicName"":""قبرص"",
        ""TelCode"":357
    },
    {
        ""Code"":""CZE"",
        ""Name"":""Czech Republic"",
        ""ArabicName"":""جمهورية التشيك"",
        ""TelCode"":420
    },
    {
        ""Code"":""D"",
        ""Name"":""Germany"",
        ""ArabicName"":""ألمانيا"",
        ""TelCode"":49
    },
    {
        ""Code"":""D<<"",
        ""Name"":""Germany"",
        ""ArabicName"":""ألمانيا"",
        ""TelCode"":49
    },
    {
        ""Code"":""DEU"",
        ""Name"":""Germany"",
        ""ArabicName"":""ألمانيا"",
        ""TelCode"":49
    },
    {
        ""Code"":""DJI"",
        ""Name"":""Djibouti"",
        ""ArabicName"":""جيبوتى"",
        ""TelCode"":253
    },
    {
        ""Code"":""DMA"",
        ""Name"":""Dominica"",
        ""ArabicName"":""الدمنيكان"",
        ""TelCode"":1767
    },
    {
        ""Code"":""DNK"",
        ""Name"":""Denmark"",
        ""ArabicName"":""الدنمارك"",
        ""TelCode"":45
    },
    {
        ""Code"":""DOM"",
        ""Name"":""Dominican Republic"",
        ""ArabicName"":""جمهورية الدمنيكان"",
        ""TelCode"":1809
    },
    {
        ""Code"":""DZA"",
        ""Name"":""Algeria"",
        ""ArabicName"":""الجزائر"",
        ""TelCode"":213
    },
    {
        ""Code"":""ECU"",
        ""Name"":""Ecuador"",
        ""ArabicName"":""الاكوادور"",
        ""TelCode"":593
    },
    {
        ""Code"":""EGY"",
        ""Name"":""Egypt"",
        ""ArabicName"":""مصر"",
        ""TelCode"":20
    },
    {
        ""Code"":""ERI"",
        ""Name"":""Eritrea"",
        ""ArabicName"":""أريتيريا"",
        ""TelCode"":291
    },
    {
        ""Code"":""ESP"",
        ""Name"":""Spain"",
        ""ArabicName"":""أسبانيا"",
        ""TelCode"":34
    },
    {
        ""Code"":""EST"",
        ""Name"":""Estonia"",
        ""ArabicName"":""استونيا"",
        ""TelCode"":372
    },
    {
        ""Code"":""ETH"",
        ""Name"":""Ethiopia"",
        ""ArabicName"":""إثيوبيــــا"",
        ""TelCode"":251
    },
    {
        ""Code"":""FIN"",
        ""Name"":""Finland"",
        ""ArabicName"":""فنلاندا"",
        ""TelCode"":358
    },
    {
        ""Code"":""FJI"",
        ""Name"":""Fiji"",
        ""ArabicName"":""فيجــــــى"",
        ""TelCode"":679
    },
    {
        ""Code"":""FRA"",
        ""Name"":""France"",
        ""ArabicName"":""فرنسا"",
        ""TelCode"":33
    },
    {
        ""Code"":""GAB"",
        ""Name"":""Gabon"",
        ""ArabicName"":""الجابون"",
        ""TelCode"":241
    },
    {
        ""Code"":""GBD"",
        ""Name"":""United Kingdom GBD"",
        ""ArabicName"":""المملكة المتحدة"",
        ""TelCode"":44
    },
    {
        ""Code"":""GBN"",
        ""Name"":""United Kingdom GBN"",
        ""ArabicName"":""المملكة المتحدة"",
        ""TelCode"":44
    },
    {
        ""Code"":""GBO"",
        ""Name"":""United Kingdom GBO"",
        ""ArabicName"":""المملكة المتحدة"",
        ""TelCode"":44
    },
    {
        ""Code"":""GBP"",
        ""Name"":""United Kingdom GBP"",
        ""ArabicName"":""المملكة المتحدة"",
        ""TelCode"":44
    },
    {
        ""Code"":""GBR"",
        ""Name"":""United Kingdom"",
        ""ArabicName"":""المملكة المتحدة"",
        ""TelCode"":44
    },
    {
        ""Code"":""GBS"",
        ""Name"":""United Kingdom GBS"",
        ""ArabicName"":""المملكة المتحدة"",
        ""TelCode"":44
    },
    {
        ""Code"":""GEO"",
        ""Name"":""Georgia"",
        ""ArabicName"":""جورجيا"",
        ""TelCode"":995
    },
    {
        ""Code"":""GHA"",
        ""Name"":""Ghana"",
        ""ArabicName"":""غانـا"",
        ""TelCode"":233
    },
    {
        ""Code"":""GIB"",
        ""Name"":""Gibraltar"",
        ""ArabicName"":""جبل طــــارق"",
        ""TelCode"":350
    },
    {
        ""Code"":""GIN"",
        ""Name"":""Guinea"",
        ""ArabicName"":""غينيا"",
        ""TelCode"":224
    },
    {
        ""Code"":""GMB"",
        ""Name"":""Gambia"",
        ""ArabicName"":""جامبيا"",
        ""TelCode"":220
    },
    {
        ""Code"":""GNB"",
        ""Name"":""Guinea Bissau"",
        ""ArabicName"":""غينيا بيساو"",
        ""TelCode"":245
    },
    {
        ""Code"":""GNQ"",
        ""Name"":""Equatorial Guinea"",
        ""ArabicName"":""غينيا الأستوائية"",
        ""TelCode"":240
    },
    {
        ""Code"":""GRC"",
        ""Name"":""Greece"",
        ""ArabicName"":""اليونان"",
        ""TelCode"":30
    },
    {
        ""Code"":""GRD"",
        ""Name"":""Grenada"",
        ""ArabicName"":""جرينادا"",
        ""TelCode"":473
    },
    {
        ""Code"":""GTM"",
        ""Name"":""Guatemala"",
        ""ArabicName"":""جواتيمالا"",
        ""TelCode"":502
    },
    {
        ""Code"":""GUM"",
        ""Name"":""Guam"",
        ""ArabicName"":""جوام"",
        ""TelCode"":671
    },
    {
        ""Code"":""GUY"",
        ""Name"":""Guyana"",
        ""ArabicName"":""جويانا"",
        ""TelCode"":592
    },
    {
        ""Code"":""HND"",
        ""Name"":""Honduras"",
        ""ArabicName"":""هندوراس"",
        ""TelCode"":504
    },
    {
        ""Code"":""HRV"",
        ""Name"":""Croatia"",
        ""ArabicName"":""كرواتيا"",
        ""TelCode"":385
    },
    {
        ""Code"":""HTI"",
        ""Name"":""Haiti"",
        ""ArabicName"":""هايتى"",
        ""TelCode"":509
    },
    {
        ""Code"":""HUN"",
        ""Name"":""Hungary"",
        ""ArabicName"":""المجر"",
        ""TelCode"":36
    },
    {
        ""Code"":""IDN"",
        ""Name"":""Indonesia"",
        ""ArabicName"":""إندونسيا"",
        ""TelCode"":62
    },
    {
        ""Code"":""IND"",
        ""Name"":""India"",
        ""ArabicName"":""الهند"",
        ""TelCode"":91
    },
    {
        ""Code"":""IRL"",
        ""Name"":""Ireland"",
        ""ArabicName"":""ايرلاندا"",
        ""TelCode"":353
    },
    {
        ""Code"":""IRN"",
        ""Name"":""Iran"",
        ""ArabicName"":""ايران"",
        ""TelCode"":98
    },
    {
        ""Code"":""IRQ"",
        ""Name"":""Iraq"",
        ""ArabicName"":""العراق"",
        ""TelCode"":964
    },
    {
        ""Code"":""ISL"",
        ""Name"":""Iceland"",
        ""ArabicName"":""ايسلاندا"",
        ""TelCode"":354
    },
    {
        ""Code"":""ITA"",
        ""Name"":""Italy"",
        ""ArabicName"":""ايطاليا"",
        ""TelCode"":39
    },
    {
        ""Code"":""JAM"",
        ""Name"":""Jamaica"",
        ""ArabicName"":""جامايكا"",
        ""TelCode"":876
    },
    {
        ""Code"":""JOR"",
        ""Name"":""Jordan"",
        ""ArabicName"":""الاردن"",
        ""TelCode"":962
    },
    {
        ""Code"":""JPN"",
        ""Name"":""Japan"",
        ""ArabicName"":""اليابان"",
        ""TelCode"":81
    },
    {
        ""Code"":""KAZ"",
        ""Name"":""Kazakhstan"",
        ""ArabicName"":""كاذاخستان"",
        ""TelCode"":7001
    },
    {
        ""Code"":""KEN"",
        ""Name"":""Kenya"",
        ""ArabicName"":""كينيا"",
        ""TelCode"":254
    },
    {
        ""Code"":""KGZ"",
        ""Name"":""Kyrgyzstan"",
        ""ArabicName"":""قرغيزستان"",
        ""TelCode"":996
    },
    {
        ""Code"":""KHM"",
        ""Name"":""Cambodia"",
        ""ArabicName"":""كامبوديا"",
        ""TelCode"":855
    },
    {
        ""Code"":""KIR"",
        ""Name"":""Kiribati"",
        ""ArabicName"":""كيريباتيا"",
        ""TelCode"":686
    },
    {
        ""Code"":""KOR"",
        ""Name"":""South Korea"",
        ""ArabicName"":""كوريا الجنــوبية"",
        ""TelCode"":82
    },
    {
        ""Code"":""KWT"",
        ""Name"":""Kuwait"",
        ""ArabicName"":""الكويت"",
        ""TelCode"":965
    },
    {
        ""Code"":""LAO"",
        ""Name"":""Laos"",
        ""ArabicName"":""لاوس"",
        ""TelCode"":856
    },
    {
        ""Code"":""LBN"",
        ""Name"":""Lebanon"",
        ""ArabicName"":""لبنان"",
        ""TelCode"":961
    },
    {
        ""Code"":""LBR"",
        ""Name"":""Liberia"",
        ""ArabicName"":""ليبيريا"",
        ""TelCode"":231
    },
    {
        ""Code"":""LBY"",
        ""Name"":""Libya"",
        ""ArabicName"":""ليبيا"",
        ""TelCode"":218
    },
    {
        ""Code"":""LCA"",
        ""Name"":""St. Lucia"",
        ""ArabicName"":""ســانت لوتشــيا"",
        ""TelCode"":758
    },
    {
        ""Code"":""LKA"",
        ""Name"":""Sri Lanka"",
        ""ArabicName"":""سريلانكا"",
        ""TelCode"":94
    },
    {
        ""Code"":""LSO"",
        ""Name"":""Lesotho"",
        ""ArabicName"":""ليسوتو"",
        ""TelCode"":266
    },
    {
        ""Code"":""LTU"",
        ""Name"":""Lithuania"",
        ""ArabicName"":""لتوانيا"",
        ""TelCode"":370
    },
    {
        ""Code"":""LUX"",
        ""Name"":""Luxembourg"",
        ""ArabicName"":""لوكسمبورج"",
        ""TelCode"":352
    },
    {
        ""Code"":""LVA"",
        ""Name"":""Latvia"",
        ""ArabicName"":""لاتفيا"",
        ""TelCode"":371
    },
    {
        ""Code"":""MAC"",
        ""Name"":""Macau"",
        ""ArabicName"":""ماكاو"",
        ""TelCode"":853
    },
    {
        ""Code"":""MAR"",
        ""Name"":""Morocco"",
        ""ArabicName"":""المغرب"",
        ""TelCode"":212
    },
    {
        ""Code"":""MCO"",
        ""Name"":""Monaco"",
        ""ArabicName"":""موناكو"",
        ""TelCode"":377
    },
    {
        ""Code"":""MDG"",
        ""Name"":""Madagascar"",
        ""ArabicName"":""مدغـشقر"",
        ""TelCode"":261
    },
    {
        ""Code"":""MDV"",
        ""Name"":""Maldives"",
        ""ArabicName"":""المالديف"",
        ""TelCode"":960
    },
    {
        ""Code"":""MEX"",
        ""Name"":""Mexico"",
        ""ArabicName"":""المكسيك" + "\u200F" + @""",
        ""TelCode"":52
    },
    {
        ""Code"":""MHL"",
        ""Name"":""Marshall Islands"",
        ""ArabicName"":""جزر مارشال"",
        ""TelCode"":692
    },
    {
        ""Code"":""MHN"",
        ""Name"":""Marshall Islands"",
        ""ArabicName"":""جزر مارشال"",
        ""TelCode"":692
    },
    {
        ""Code"":""MKD"",
        ""Name"":""Macedonia"",
        ""ArabicName"":""ماكيدونيا"",
        ""TelCode"":389
    },
    {
        ""Code"":""MLI"",
        ""Name"":""Mali"",
        ""ArabicName"":""مالى"",
        ""TelCode"":223
    },
    {
        ""Code"":""MLT"",
        ""Name"":""Malta"",
        ""ArabicName"":""مالطا"",
        ""TelCode"":356
    },
    {
        ""Code"":""MMR"",
        ""Name"":""Myanmar"",
        ""ArabicName"":""مينمار"",
        ""TelCode"":95
    },
    {
        ""Code"":""MNE"",
        ""Name"":""MONTENEGRO"",
        ""ArabicName"":""الجبل الاسود"",
        ""TelCode"":9806
    },
    {
        ""Code"":""MNG"",
        ""Name"":""Mongolia"",
        ""ArabicName"":""منغوليا"",
        ""TelCode"":976
    },
    {
        ""Code"":""MOZ"",
        ""Name"":""Mozambique"",
        ""ArabicName"":""موزمبيق"",
        ""TelCode"":258
    },
    {
        ""Code"":""MRT"",
        ""Name"":""Mauritania"",
        ""ArabicName"":""موريتانيا"",
        ""TelCode"":222
    },
    {
        ""Code"":""MSR"",
        ""Name"":""Montserrat"",
        ""ArabicName"":""مونتسرات"",
        ""TelCode"":664
    },
    {
        ""Code"":""MUS"",
        ""Name"":""Mauritius"",
        ""ArabicName"":""موريشيوس"",
        ""TelCode"":230
    },
    {
        ""Code"":""MWI"",
        ""Name"":""Malawi"",
        ""ArabicName"":""مالاوى"",
        ""TelCode"":265
    },
    {
        ""Code"":""MYS"",
        ""Name"":""Malaysia"",
        ""ArabicName"":""ماليزيا"",
        ""TelCode"":60
    },
    {
        ""Code"":""MYT"",
        ""Name"":""Mayotte"",
        ""ArabicName"":""مايوت"",
        ""TelCode"":2692
    },
    {
        ""Code"":""NAM"",
        ""Name"":""Namibia"",
        ""ArabicName"":""نامبيا"",
        ""TelCode"":2642
    },
    {
        ""Code"":""NER"",
        ""Name"":""Niger"",
        ""ArabicName"":""النيجر"",
        ""TelCode"":227
    },
    {
        ""Code"":""NFK"",
        ""Name"":""Norfolk Island"",
        ""ArabicName"":""جزيرة نورفولك"",
        ""TelCode"":6722
    },
    {
        ""Code"":""NGA"",
        ""Name"":""Nigeria"",
        ""ArabicName"":""نيجيريا"",
        ""TelCode"":234
    },
    {
        ""Code"":""NIC"",
        ""Name"":""Nicaragua"",
        ""ArabicName"":""نيكاراجوا"",
        ""TelCode"":505
    },
    {
        ""Code"":""NIU"",
        ""Name"":""Niue"",
        ""ArabicName"":""نيوى جزر"",
        ""TelCode"":683
    },
    {
        ""Code"":""NLD"",
        ""Name"":""Netherlands"",
        ""ArabicName"":""هولندا"",
        ""TelCode"":31
    },
    {
        ""Code"":""NOR"",
        ""Name"":""Norway"",
        ""ArabicName"":""النرويج"",
        ""TelCode"":47
    },
    {
        ""Code"":""NPL"",
        ""Name"":""Nepal"",
        ""ArabicName"":""نيبال"",
        ""TelCode"":977
    },
    {
        ""Code"":""NQT"",
        ""Name"":""Non Qatari"",
        ""ArabicName"":""غير قطري"",
        ""TelCode"":9741
    },
    {
        ""Code"":""NRU"",
        ""Name"":""Nauru"",
        ""ArabicName"":""ناورو"",
        ""TelCode"":674
    },
    {
        ""Code"":""NZL"",
        ""Name"":""New Zealand"",
        ""ArabicName"":""نيوزيلاند"",
        ""TelCode"":64
    },
    {
        ""Code"":""PAK"",
        ""Name"":""Pakistan"",
        ""ArabicName"":""باكستان"",
        ""TelCode"":92
    },
    {
        ""Code"":""PAN"",
        ""Name"":""Panama"",
        ""ArabicName"":""بنما"",
        ""TelCode"":507
    },
    {
        ""Code"":""PER"",
        ""Name"":""Peru"",
        ""ArabicName"":""بيرو"",
        ""TelCode"":51
    },
    {
        ""Code"":""PHL"",
        ""Name"":""Philippines"",
        ""ArabicName"":""الفلبين"",
        ""TelCode"":63
    },
    {
        ""Code"":""PLW"",
        ""Name"":""Palau"",
        ""ArabicName"":""بالو"",
        ""TelCode"":680
    },
    {
        ""Code"":""PNG"",
        ""Name"":""Papua New Guinea"",
        ""ArabicName"":""بابوا - نيو - جونييا"",
        ""TelCode"":675
    },
    {
        ""Code"":""POL"",
        ""Name"":""Poland"",
        ""ArabicName"":""بولندا"",
        ""TelCode"":48
    },
    {
        ""Code"":""PRI"",
        ""Name"":""Puerto Rico"",
        ""ArabicName"":""بورتوريكو"",
        ""TelCode"":1787
    },
    {
        ""Code"":""PRK"",
        ""Name"":""North Korea"",
        ""ArabicName"":""كوريا الشمالية"",
        ""TelCode"":850
    },
    {
        ""Code"":""PRT"",
        ""Name"":""Portugal"",
        ""ArabicName"":""البرتغال"",
        ""TelCode"":351
    },
    {
        ""Code"":""PRY"",
        ""Name"":""Paraguay"",
        ""ArabicName"":""باراجواى"",
        ""TelCode"":595
    },
    {
        ""Code"":""PSE"",
        ""Name"":""Palestine"",
        ""ArabicName"":""فلسطين"",
        ""TelCode"":970
    },
    {
        ""Code"":""PYF"",
        ""Name"":""French Polynesia"",
        ""ArabicName"":""بولينيزيا الفرنسية"",
        ""TelCode"":689
    },
    {
        ""Code"":""QAT"",
        ""Name"":""Qatar"",
        ""ArabicName"":""قطر"",
        ""TelCode"":974
    },
    {
        ""Code"":""RKS"",
        ""Name"":""Kosovo"",
        ""ArabicName"":""كوسوفا"",
        ""TelCode"":550
    },
    {
        ""Code"":""ROU"",
        ""Name"":""Romania"",
        ""ArabicName"":""رومانيا"",
        ""TelCode"":40
    },
    {
        ""Code"":""RUS"",
        ""Name"":""Russia"",
        ""ArabicName"":""روسيا الإتحادية"",
        ""TelCode"":7002
    },
    {
        ""Code"":""RWA"",
        ""Name"":""Rwanda"",
        ""ArabicName"":""روانــــــــــدا"",
        ""TelCode"":250
    },
    {
        ""Code"":""SAU"",
        ""Name"":""Kingdom Saudi Arabia"",
        ""ArabicName"":""المملكة العربية السعودية"",
        ""TelCode"":966
    },
    {
        ""Code"":""SDN"",
        ""Name"":""Sudan"",
        ""ArabicName"":""السودان"",
        ""TelCode"":249
    },
    {
        ""Code"":""SEN"",
        ""Name"":""Senegal"",
        ""ArabicName"":""السنغال"",
        ""TelCode"":221
    },
    {
        ""Code"":""SGP"",
        ""Name"":""Singapore"",
        ""ArabicName"":""سنغافورة"",
        ""TelCode"":65
    },
    {
        ""Code"":""SLB"",
        ""Name"":""Solomon Islands"",
        ""ArabicName"":""جزر سليمــــان"",
        ""TelCode"":677
    },
    {
        ""Code"":""SLE"",
        ""Name"":""Sierra Leone"",
        ""ArabicName"":""سيراليون"",
        ""TelCode"":232
    },
    {
        ""Code"":""SMR"",
        ""Name"":""San Marino"",
        ""ArabicName"":""سان مارينو"",
        ""TelCode"":378
    },
    {
        ""Code"":""SOM"",
        ""Name"":""Somalia"",
        ""ArabicName"":""الصومال"",
        ""TelCode"":252
    },
    {
        ""Code"":""SRB"",
        ""Name"":""Serbia"",
        ""ArabicName"":""صربيا"",
        ""TelCode"":9801
    },
    {
        ""Code"":""SRB"",
        ""Name"":""Serbia 381"",
        ""ArabicName"":""صربيا"",
        ""TelCode"":381
    },
    {
        ""Code"":""SUR"",
        ""Name"":""Suriname"",
        ""ArabicName"":""سورينام"",
        ""TelCode"":597
    },
    {
        ""Code"":""SVK"",
        ""Name"":""Slovakia"",
        ""ArabicName"":""جمهورية سلوفاكيا"",
        ""TelCode"":421
    },
    {
        ""Code"":""SVN"",
        ""Name"":""Slovenia"",
        ""ArabicName"":""سلوفينيا"",
        ""TelCode"":386
    },
    {
        ""Code"":""SWE"",
        ""Name"":""Sweden"",
        ""ArabicName"":""السويد"",
        ""TelCode"":46
    },
    {
        ""Code"":""SWZ"",
        ""Name"":""Swaziland"",
        ""ArabicName"":""سوازيـلانـــــــــد"",
        ""TelCode"":2683
    },
    {
        ""Code"":""SYC"",
        ""Name"":""Seychelles"",
        ""ArabicName"":""سيشل"",
        ""TelCode"":248
    },
    {
        ""Code"":""SYR"",
        ""Name"":""Syria"",
        ""ArabicName"":""سوريا"",
        ""TelCode"":963
    },
    {
        ""Code"":""TCA"",
        ""Name"":""Turks and Caicos Islands"",
        ""ArabicName"":""جزر تركس وكايكوس"",
        ""TelCode"":649
    },
    {
        ""Code"":""TCD"",
        ""Name"":""Chad"",
        ""ArabicName"":""تشاد"",
        ""TelCode"":235
    },
    {
        ""Code"":""TGO"",
        ""Name"":""Togo"",
        ""ArabicName"":""توجو"",
        ""TelCode"":228
    },
    {
        ""Code"":""THA"",
        ""Name"":""Thailand"",
        ""ArabicName"":""تايلاند"",
        ""TelCode"":66
    },
    {
        ""Code"":""TJK"",
        ""Name"":""Tajikistan"",
        ""ArabicName"":""طاجكستان"",
        ""TelCode"":992
    },
    {
        ""Code"":""TKL"",
        ""Name"":""Tokelau"",
        ""ArabicName"":""توكيلاو"",
        ""TelCode"":690
    },
    {
        ""Code"":""TKM"",
        ""Name"":""Turkmenistan"",
        ""ArabicName"":""تركمنستان"",
        ""TelCode"":993
    },    
    {
        ""Code"":""TMP"",
        ""Name"":""East Timor"",
        ""ArabicName"":""شرق تيمور"",
        ""TelCode"":6701
    },
    {
        ""Code"":""TON"",
        ""Name"":""Tonga Islands"",
        ""ArabicName"":""تونجــا"",
        ""TelCode"":676
    },
    {
        ""Code"":""TTO"",
        ""Name"":""Trinidad and tobago"",
        ""ArabicName"":""ترينيداد وتوباجو"",
        ""TelCode"":868
    },
    {
        ""Code"":""TUN"",
        ""Name"":""Tunisia"",
        ""ArabicName"":""تونس"",
        ""TelCode"":216
    },
    {
        ""Code"":""TUR"",
        ""Name"":""Turkey"",
        ""ArabicName"":""تركيا"",
        ""TelCode"":90
    },
    {
        ""Code"":""TUV"",
        ""Name"":""Tuvalu"",
        ""ArabicName"":""توفالــــــــو"",
        ""TelCode"":688
    },
    {
        ""Code"":""TWN"",
        ""Name"":""Taiwan"",
        ""ArabicName"":""تايوان"",
        ""TelCode"":886
    },
    {
        ""Code"":""TZA"",
        ""Name"":""Tanzania"",
        ""ArabicName"":""تنزانيا"",
        ""TelCode"":2551
    },
    {
        ""Code"":""UGA"",
        ""Name"":""Uganda"",
        ""ArabicName"":""أوغندا"",
        ""TelCode"":256
    },
    {
        ""Code"":""UKR"",
        ""Name"":""Ukraine"",
        ""ArabicName"":""اكرانيا"",
        ""TelCode"":380
    },
    {
        ""Code"":""URY"",
        ""Name"":""Uruguay"",
        ""ArabicName"":""أورجواى"",
        ""TelCode"":598
    },
    {
        ""Code"":""USA"",
        ""Name"":""United States"",
        ""ArabicName"":""الولايات المتحدة الامريكية"",
        ""TelCode"":1
    },
    {
        ""Code"":""UZB"",
        ""Name"":""Uzbekistan"",
        ""ArabicName"":""اوزبكستان"",
        ""TelCode"":998
    },
    {
        ""Code"":""VAT"",
        ""Name"":""Vatican City"",
        ""ArabicName"":""الفاتيكان"",
        ""TelCode"":1039
    },
    {
        ""Code"":""VEN"",
        ""Name"":""Venezuela"",
        ""ArabicName"":""فنزويلا"",
        ""TelCode"":58
    },
    {
        ""Code"":""VGB"",
        ""Name"":""British Virgin Islands"",
        ""ArabicName"":""جزر فرجين"",
        ""TelCode"":284
    },
    {
        ""Code"":""VNM"",
        ""Name"":""Vietnam"",
        ""ArabicName"":""فييتنام"",
        ""TelCode"":84
    },
    {
        ""Code"":""VUT"",
        ""Name"":""Vanuatu"",
        ""ArabicName"":""فانواتو"",
        ""TelCode"":678
    },
    {
        ""Code"":""YEM"",
        ""Name"":""Yemen"",
        ""ArabicName"":""اليمن"",
        ""TelCode"":967
    },
        {
        ""Code"":""YUG"",
        ""Name"":""Yugoslavia"",
        ""ArabicName"":""يوغسلافيا"",
        ""TelCode"":3812
    },
    {
        ""Code"":""ZAF"",
        ""Name"":""South Africa"",
        ""ArabicName"":""جنوب أفريقيا"",
        ""TelCode"":27
    },
    {
        ""Code"":""ZIM"",
        ""Name"":""Zimbabwe"",
        ""ArabicName"":""زيمبابوى"",
        ""TelCode"":263
    },
    {
        ""Code"":""ZMB"",
        ""Name"":""Zambia"",
        ""ArabicName"":""زامبيا"",
        ""TelCode"":260
    },
    {
        ""Code"":""ZWE"",
        ""Name"":""Zimbabwe ZWE"",
        ""ArabicName"":""زيمبابوى"",
        ""TelCode"":263
    },
    {
        ""Code"":""UTO"",
        ""Name"":""Utopia"",
        ""ArabicName"":""يوتوبيا"",
        ""TelCode"":000
    }
]";

        /// <summary>
        /// Field initializers run before a constructor body in C#, so the JSON string is already
        /// assigned by the time it is parsed here. No arguments are taken, and each instance is
        /// built from the same embedded text, so every instance holds equal but separate lists. The
        /// constructor is the only place the list is filled, which means the lookup can assume the
        /// list is populated for any instance that was successfully created.
        /// </summary>
        public Nationalities()
        {
            // Deserializes the whole array in one call into a new list of Nationality objects, one
            // per JSON object, preserving the order of the text. If the embedded text ever stopped
            // being valid JSON, the library call would throw, the exception would leave the
            // constructor, and no instance would be created. No check for a null result is made;
            // the lookup relies on the embedded array always parsing to a list. Because the same
            // string is parsed every time, the cost of this call is paid once per construction.
            _allItems = Newtonsoft.Json.JsonConvert.DeserializeObject<List<Nationality>>(allNationalitiesJson);
        }   // end of constructor

        /// <summary>
        /// returns the nationality entry for a country code
        /// </summary>
        /// <param name="code">3-char country code  </param>
        /// <returns> the matching nationality, or null</returns>
        public Nationality NationalitybyCode(string code)
        {
            // Scans the list from the start and stops at the first entry whose Code equals the
            // argument, using string equality, which is ordinal and case-sensitive. No trimming or
            // case folding is done, so "deu" or "DEU " will not find "DEU". Unknown codes return
            // null, as does a null argument, since every entry has a code. For a duplicated code
            // the earliest entry wins: "SRB" yields the entry named "Serbia" with telephone code
            // 9801, and the later "Serbia 381" entry is never returned. Each call is a linear
            // search over the list.
            return _allItems.FirstOrDefault(x => x.Code == code);
        }   // end of NationalitybyCode

    }   // end of class Nationalities


}   // end of namespace
