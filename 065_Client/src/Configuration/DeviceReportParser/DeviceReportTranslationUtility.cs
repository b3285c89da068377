using System;

namespace Client.Configuration.DeviceReportParser
{
    internal static class DeviceReportTranslationUtility
    {
	    /// <summary>
	    /// Rows are columns; column 0 is the English name used by AssignValue, and the other
	    /// columns are languages. Cells must match exported headers exactly, including punctuation
	    /// such as the Czech trailing colon.
	    /// </summary>
	    private static readonly string[,] Translations =
	    {
            { "Host Name", "اسم المضيف" /* Arabic */, "Jméno hostitele" /* Czech */, "Host-Name" /* German */, "Nombre de host" /* Spanish */, "نام میزبان" /* Farsi */, "Isäntänimi" /* Finnish */, "Nom d’hôte" /* French */, "Nome host" /* Italian */, "ホスト名" /* Japanese */, "호스트 이름" /* Korean */, "Hostnaam" /* Dutch */, "Nazwa hosta" /* Polish */, "Nome do host" /* Brazilian Portuguese */, "Имя хоста" /* Russian */, "Värdnamn" /* Swedish */, "ชื่อโฮสต์" /* Thai */, "Ana Bilgisayar Adı" /* Turkish */, "Tên máy chủ" /* Vietnamese */, "主机名称" /* Chinese (Simplified) */, "主機名稱" /* Chinese (Traditional) */ },
            { "Address", "العنوان" /* Arabic */, "Adresa" /* Czech */, "Adresse" /* German */, "Dirección" /* Spanish */, "آدرس" /* Farsi */, "Osoite" /* Finnish */, "Adresse" /* French */, "Indirizzo" /* Italian */, "アドレス" /* Japanese */, "주소" /* Korean */, "Adres" /* Dutch */, "Adres" /* Polish */, "Endereço" /* Brazilian Portuguese */, "Адрес" /* Russian */, "Adress" /* Swedish */, "ที่อยู่" /* Thai */, "Adres" /* Turkish */, "Địa chỉ" /* Vietnamese */, "地址" /* Chinese (Simplified) */, "IP位址" /* Chinese (Traditional) */ },
            { "Server", "الخادم" /* Arabic */, "Server" /* Czech */, "Server" /* German */, "Servidor" /* Spanish */, "سرور" /* Farsi */, "Palvelin" /* Finnish */, "Serveur" /* French */, "Server" /* Italian */, "サーバー" /* Japanese */, "서버" /* Korean */, "Server" /* Dutch */, "Serwer" /* Polish */, "Servidor" /* Brazilian Portuguese */, "Сервер" /* Russian */, "Server" /* Swedish */, "เซิร์ฟเวอร์" /* Thai */, "Sunucu" /* Turkish */, "Máy chủ" /* Vietnamese */, "服务器" /* Chinese (Simplified) */, "伺服器" /* Chinese (Traditional) */ },
            { "HTTPS", "HTTPS" /* Arabic */, "HTTPS" /* Czech */, "HTTPS" /* German */, "HTTPS" /* Spanish */, "HTTPS" /* Farsi */, "HTTPS" /* Finnish */, "HTTPS" /* French */, "HTTPS" /* Italian */, "HTTPS" /* Japanese */, "HTTPS" /* Korean */, "HTTPS" /* Dutch */, "HTTPS" /* Polish */, "HTTPS" /* Brazilian Portuguese */, "HTTPS" /* Russian */, "HTTPS" /* Swedish */, "HTTPS" /* Thai */, "HTTPS" /* Turkish */, "HTTPS" /* Vietnamese */, "HTTPS" /* Chinese (Simplified) */, "HTTPS" /* Chinese (Traditional) */ },
            { "IEEE 802.1X", "IEEE 802.1X" /* Arabic */, "IEEE 802.1X:" /* Czech */, "IEEE 802.1X" /* German */, "IEEE 802.1X" /* Spanish */, "IEEE 802.1X" /* Farsi */, "IEEE 802.1X" /* Finnish */, "Norme IEEE 802.1x" /* French */, "IEEE 802.1X" /* Italian */, "IEEE 802.1X" /* Japanese */, "IEEE 802.1X" /* Korean */, "IEEE 802.1X" /* Dutch */, "IEEE 802.1X" /* Polish */, "IEEE 802.1X" /* Brazilian Portuguese */, "IEEE 802.1X" /* Russian */, "IEEE 802.1X" /* Swedish */, "IEEE 802.1X" /* Thai */, "IEEE 802.1X" /* Turkish */, "IEEE 802.1X" /* Vietnamese */, "IEEE 802.1X" /* Chinese (Simplified) */, "IEEE 802.1X" /* Chinese (Traditional) */ },
            { "DHCP", "DHCP" /* Arabic */, "DHCP" /* Czech */, "DHCP" /* German */, "DHCP" /* Spanish */, "DHCP" /* Farsi */, "DHCP" /* Finnish */, "DHCP" /* French */, "DHCP" /* Italian */, "DHCP" /* Japanese */, "DHCP" /* Korean */, "DHCP" /* Dutch */, "DHCP" /* Polish */, "DHCP" /* Brazilian Portuguese */, "DHCP" /* Russian */, "DHCP" /* Swedish */, "DHCP" /* Thai */, "DHCP" /* Turkish */, "DHCP" /* Vietnamese */, "DHCP" /* Chinese (Simplified) */, "DHCP" /* Chinese (Traditional) */ },
            { "Tags", "العلامات" /* Arabic */, "Označení" /* Czech */, "Gruppe" /* German */, "Etiquetas" /* Spanish */, "برچسب ها" /* Farsi */, "Tunnisteet" /* Finnish */, "Étiquettes" /* French */, "Etichette" /* Italian */, "タグ" /* Japanese */, "태그" /* Korean */, "Markeringen" /* Dutch */, "Znaczniki" /* Polish */, "Identificações" /* Brazilian Portuguese */, "Ярлыки" /* Russian */, "Taggar" /* Swedish */, "แท็ก" /* Thai */, "Etiketler" /* Turkish */, "Thẻ" /* Vietnamese */, "标签" /* Chinese (Simplified) */, "標籤" /* Chinese (Traditional) */ },
            { "MAC Address", "عنوان MAC" /* Arabic */, "MAC adresa" /* Czech */, "MAC-Adresse" /* German */, "Dirección MAC" /* Spanish */, "آدرس MAC" /* Farsi */, "MAC-osoite" /* Finnish */, "Adresse MAC" /* French */, "Indirizzo MAC" /* Italian */, "MACアドレス" /* Japanese */, "MAC 주소" /* Korean */, "MAC-adres" /* Dutch */, "Adres MAC" /* Polish */, "Endereço MAC" /* Brazilian Portuguese */, "MAC-адрес" /* Russian */, "MAC-adress" /* Swedish */, "ที่อยู่ MAC" /* Thai */, "MAC Adresi" /* Turkish */, "Địa chỉ MAC" /* Vietnamese */, "MAC 地址" /* Chinese (Simplified) */, "MAC 位址" /* Chinese (Traditional) */ },
            { "Model", "الطراز" /* Arabic */, "Model" /* Czech */, "Modell" /* German */, "Modelo" /* Spanish */, "مدل" /* Farsi */, "Malli" /* Finnish */, "Modèle" /* French */, "Modello" /* Italian */, "モデル" /* Japanese */, "모델" /* Korean */, "Model" /* Dutch */, "Model" /* Polish */, "Modelo" /* Brazilian Portuguese */, "Модель" /* Russian */, "Modell" /* Swedish */, "รุ่น" /* Thai */, "Model" /* Turkish */, "Kiểu máy" /* Vietnamese */, "模式" /* Chinese (Simplified) */, "機型" /* Chinese (Traditional) */ },
            { "Status", "الحالة" /* Arabic */, "Stav" /* Czech */, "Status" /* German */, "Estado" /* Spanish */, "وضعیت" /* Farsi */, "Tila" /* Finnish */, "État" /* French */, "Stato" /* Italian */, "ステータス" /* Japanese */, "상태" /* Korean */, "Status" /* Dutch */, "Stan" /* Polish */, "Status" /* Brazilian Portuguese */, "Состояние" /* Russian */, "Status" /* Swedish */, "สถานะ" /* Thai */, "Durum" /* Turkish */, "Trạng thái" /* Vietnamese */, "状况" /* Chinese (Simplified) */, "狀態" /* Chinese (Traditional) */ },
            { "UPnP Friendly Name", "اسم مألوف UPnP" /* Arabic */, "Přátelské jméno UPnP" /* Czech */, "UPnP-Anzeigename" /* German */, "Nombre descriptivo UPnP" /* Spanish */, "نام مناسب UPnP" /* Farsi */, "UPnP:lle sopiva nimi" /* Finnish */, "Nom convivial UPnP" /* French */, "Nome descrittivo UPnP" /* Italian */, "UPnPフレンドリ名" /* Japanese */, "사용하기 편한 UPnP 이름" /* Korean */, "Beschrijvende UPnP-naam" /* Dutch */, "Przyjazna nazwa UPnP" /* Polish */, "Nome UPnP amigável" /* Brazilian Portuguese */, "Псевдоним UPnP" /* Russian */, "UPnP-namn" /* Swedish */, "ชื่อที่เรียกง่ายของ UPnP" /* Thai */, "UPnP Kolay Adı" /* Turkish */, "Tên dễ xác định với UPnP" /* Vietnamese */, "UPnP 昵称" /* Chinese (Simplified) */, "UPnP易記名稱" /* Chinese (Traditional) */ },
            { "Firmware", "البرنامج الثابت" /* Arabic */, "Firmware" /* Czech */, "Firmware" /* German */, "Firmware" /* Spanish */, "میان افزار" /* Farsi */, "Laiteohjelmisto" /* Finnish */, "Microcode" /* French */, "Firmware" /* Italian */, "ファームウェア" /* Japanese */, "펌웨어" /* Korean */, "Firmware" /* Dutch */, "Firmware" /* Polish */, "Firmware" /* Brazilian Portuguese */, "Встроенное ПО" /* Russian */, "Firmware" /* Swedish */, "เฟิร์มแวร์" /* Thai */, "Bellenim" /* Turkish */, "Chương trình cơ sở" /* Vietnamese */, "固件" /* Chinese (Simplified) */, "韌體" /* Chinese (Traditional) */ },
            { "Warranty expiration", "Warranty expiration" /* Arabic */, "Warranty expiration" /* Czech */, "Ablauf der Gewährleistung" /* German */, "Caducidad de garantía" /* Spanish */, "Warranty expiration" /* Farsi */, "Warranty expiration" /* Finnish */, "Expiration de la garantie" /* French */, "Scadenza della garanzia" /* Italian */, "保証の有効期限" /* Japanese */, "보증 만료" /* Korean */, "Warranty expiration" /* Dutch */, "Warranty expiration" /* Polish */, "Expiração da garantia" /* Brazilian Portuguese */, "Окончание срока действия гарантии" /* Russian */, "Warranty expiration" /* Swedish */, "Warranty expiration" /* Thai */, "Warranty expiration" /* Turkish */, "Warranty expiration" /* Vietnamese */, "质保到期" /* Chinese (Simplified) */, "保固到期日期" /* Chinese (Traditional) */ },
            { "Warranty start", "Warranty start" /* Arabic */, "Warranty start" /* Czech */, "Gewährleistungsbeginn" /* German */, "Inicio de garantía" /* Spanish */, "Warranty start" /* Farsi */, "Warranty start" /* Finnish */, "Début de la garantie" /* French */, "Inizio della garanzia" /* Italian */, "保証開始" /* Japanese */, "보증 시작" /* Korean */, "Warranty start" /* Dutch */, "Warranty start" /* Polish */, "Início da garantia" /* Brazilian Portuguese */, "Начало действия гарантии" /* Russian */, "Warranty start" /* Swedish */, "Warranty start" /* Thai */, "Warranty start" /* Turkish */, "Warranty start" /* Vietnamese */, "质保开始" /* Chinese (Simplified) */, "保固開始日期" /* Chinese (Traditional) */ }
	    };

        /// <summary>
        /// Number of table columns, English included.
        /// </summary>
        public static int LanguageCount => Translations.GetLength(1);

        /// <summary>
        /// Attempt to find a corresponding English translation to the specified translation/language combination.
        /// </summary>
        /// <param name="languageIndex">Index of the language to search for the specified translation.</param>
        /// <param name="translation">The translation in the specified language to translate to English.</param>
        /// <returns>The English translation corresponding to the specified translation, or null if the specified translation could not be found in the specified language.</returns>
        public static string GetEnglish(int languageIndex, string translation)
        {
            for (var i = 0; i < Translations.GetLength(0); i++)
            {
                if (Translations[i, languageIndex] == translation)
                {
                    return Translations[i, 0];
                }
            }

            return null;
        }
    }
}
