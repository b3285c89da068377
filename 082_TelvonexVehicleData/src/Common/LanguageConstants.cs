/*
 * Holds the display text for the configuration pages, the menu group and the vehicle data search
 * filters as static LanguageContainer instances, one per label. Each one is filled by an object
 * initializer that sets the same 23 language properties, from En through Ro. The fields are
 * created once, when the class is first touched, and every reader then shares those same
 * instances. Nothing here picks a language: the caller reads whichever property it needs. Several
 * labels carry identical text in separate containers, so each can be retranslated without touching
 * the other. No methods are declared, so there is no call order to keep.
 */
using Telvonex.Vehicle.Data.Common.Model;

namespace Telvonex.Vehicle.Data.Common
{
    /// <summary>
    /// Declared internal, so the public fields can be reached only from within the same assembly,
    /// and static, so no instance of the class can be made. The fields are not readonly. Assigning
    /// a new container to one replaces it for every later reader, and setting a property on an
    /// existing container changes the text wherever that container is read.
    /// </summary>
    internal static class LanguageConstants
    {
        // Group configuration page
        public static LanguageContainer GetTranslationGroupConfigurationPageToolTips = new LanguageContainer
        {
            En = "TELVONEX License Plate Verifier",
            Sv = "TELVONEX License Plate Verifier",
            Ar = "TELVONEX License Plate Verifier",
            Th = "TELVONEX License Plate Verifier",
            Es = "TELVONEX License Plate Verifier",
            Fa = "TELVONEX License Plate Verifier",
            Fr = "TELVONEX License Plate Verifier",
            Tr = "TELVONEX License Plate Verifier",
            De = "TELVONEX License Plate Verifier",
            Fi = "TELVONEX License Plate Verifier",
            He = "TELVONEX License Plate Verifier",
            Vi = "TELVONEX License Plate Verifier",
            Pt = "TELVONEX License Plate Verifier",
            Ko = "TELVONEX License Plate Verifier",
            Nl = "TELVONEX License Plate Verifier",
            It = "TELVONEX License Plate Verifier",
            Ja = "TELVONEX License Plate Verifier",
            Cs = "TELVONEX License Plate Verifier",
            Pl = "TELVONEX License Plate Verifier",
            ZhHant = "TELVONEX License Plate Verifier",
            ZhHans = "TELVONEX License Plate Verifier",
            Ru = "TELVONEX License Plate Verifier",
            Ro = "TELVONEX License Plate Verifier"
        };

        /// <summary>
        /// Holds the same product name as the tooltip container above, unchanged in all 23
        /// languages rather than translated, so the page title reads the same in every locale. It
        /// is still a separate instance, so editing one of the two leaves the other as it was.
        /// </summary>
        public static LanguageContainer GetTranslationGroupConfigurationPage = new LanguageContainer
        {
            En = "TELVONEX License Plate Verifier",
            Sv = "TELVONEX License Plate Verifier",
            Ar = "TELVONEX License Plate Verifier",
            Th = "TELVONEX License Plate Verifier",
            Es = "TELVONEX License Plate Verifier",
            Fa = "TELVONEX License Plate Verifier",
            Fr = "TELVONEX License Plate Verifier",
            Tr = "TELVONEX License Plate Verifier",
            De = "TELVONEX License Plate Verifier",
            Fi = "TELVONEX License Plate Verifier",
            He = "TELVONEX License Plate Verifier",
            Vi = "TELVONEX License Plate Verifier",
            Pt = "TELVONEX License Plate Verifier",
            Ko = "TELVONEX License Plate Verifier",
            Nl = "TELVONEX License Plate Verifier",
            It = "TELVONEX License Plate Verifier",
            Ja = "TELVONEX License Plate Verifier",
            Cs = "TELVONEX License Plate Verifier",
            Pl = "TELVONEX License Plate Verifier",
            ZhHant = "TELVONEX License Plate Verifier",
            ZhHans = "TELVONEX License Plate Verifier",
            Ru = "TELVONEX License Plate Verifier",
            Ro = "TELVONEX License Plate Verifier"
        };

        public static LanguageContainer GroupMenuTranslated = new LanguageContainer
        {
            En = "Analytics",
            Sv = "Analyser",
            Ar = "تحليلات",
            Th = "การวิเคราะห์",
            Es = "Analíticas",
            Fa = "تجزیه\u200Cوتحلیل",
            Fr = "Analyses",
            Tr = "Analiz",
            De = "Analysefunktionen",
            Fi = "Analytiikka",
            He = "ניתוחים",
            Vi = "Phân tích",
            Pt = "Análise",
            Ko = "분석",
            Nl = "Analyses",
            It = "Analisi",
            Ja = "分析",
            Cs = "Analytika",
            Pl = "Analityka",
            ZhHant = "分析",
            ZhHans = "分析",
            Ru = "Аналитика",
            Ro = "Date analitice"
        };

        // License plate management page
        public static LanguageContainer GetTranslationListManagementPageToolTips = new LanguageContainer
        {
            En = "License plate management",
            Sv = "Registreringsskylthantering",
            Ar = "إدارة لوحات الترخيص",
            Th = "การจัดการป้ายทะเบียน",
            Es = "Gestión de matrículas",
            Fa = "مدیریت پلاک",
            Fr = "Gestion des plaques d'immatriculation",
            Tr = "Plaka yönetimi",
            De = "Fahrzeugkennzeichen-Verwaltung",
            Fi = "Rekisterikilpien hallinta",
            He = "ניהול לוחויות רישוי",
            Vi = "Quản lý biển số",
            Pt = "Gerenciamento de placas de licença",
            Ko = "번호판 관리",
            Nl = "Kentekenplaat management",
            It = "Gestione delle targhe",
            Ja = "ナンバープレート管理",
            Cs = "Správa registračních značek",
            Pl = "Zarządzanie tablicami rejestracyjnymi",
            ZhHant = "車牌管理",
            ZhHans = "牌照管理",
            Ru = "Управление номерными знаками",
            Ro = "Gestionare plăcuțe de înmatriculare"
        };

        /// <summary>
        /// Carries exactly the same 23 strings as the tooltip container just above it. The two
        /// share no source, so a translation corrected in one has to be corrected in the other by
        /// hand, or the page and its tooltip will read differently in that language.
        /// </summary>
        public static LanguageContainer GetTranslationListManagementPage = new LanguageContainer
        {
            En = "License plate management",
            Sv = "Registreringsskylthantering",
            Ar = "إدارة لوحات الترخيص",
            Th = "การจัดการป้ายทะเบียน",
            Es = "Gestión de matrículas",
            Fa = "مدیریت پلاک",
            Fr = "Gestion des plaques d'immatriculation",
            Tr = "Plaka yönetimi",
            De = "Fahrzeugkennzeichen-Verwaltung",
            Fi = "Rekisterikilpien hallinta",
            He = "ניהול לוחויות רישוי",
            Vi = "Quản lý biển số",
            Pt = "Gerenciamento de placas de licença",
            Ko = "번호판 관리",
            Nl = "Kentekenplaat management",
            It = "Gestione delle targhe",
            Ja = "ナンバープレート管理",
            Cs = "Správa registračních značek",
            Pl = "Zarządzanie tablicami rejestracyjnymi",
            ZhHant = "車牌管理",
            ZhHans = "牌照管理",
            Ru = "Управление номерными знаками",
            Ro = "Gestionare plăcuțe de înmatriculare"
        };

        // Data search component
        public static LanguageContainer GetTranslationDataSearchComponentName = new LanguageContainer
        {
            En = "Vehicle data",
            Sv = "Fordonsdata",
            Ar = "بيانات المركبة",
            Th = "ข้อมูลยานพาหนะของ",
            Es = "Datos del vehículo",
            Fa = "داده\u200Cهای وسیله نقلیه",
            Fr = "Données du véhicule",
            Tr = "Araç Verisi",
            De = "Fahrzeugdaten",
            Fi = "Ajoneuvotiedot",
            He = "נתוני רכב",
            Vi = "Dữ liệu phương tiện",
            Pt = "Dados do Veículo",
            Ko = "차량 데이터",
            Nl = "Voertuiggegevens",
            It = "Dati veicolo",
            Ja = "車両データ",
            Cs = "Údaje o vozidle",
            Pl = "Dane pojazdu",
            ZhHant = "車輛資料",
            ZhHans = "车辆数据",
            Ru = "Данные о транспортном средстве",
            Ro = "Date vehicul"
        };

        /// <summary>
        /// Label for the source in the data search component. Each of the 23 properties set here
        /// holds a non-empty string, so no language set by this initializer is left without text.
        /// </summary>
        public static LanguageContainer GetTranslationDataSearchSource = new LanguageContainer
        {
            En = "Source",
            Sv = "Källa",
            Ar = "المصدر",
            Th = "แหล่งที่มา",
            Es = "Fuente",
            Fa = "منبع",
            Fr = "Source",
            Tr = "Kaynak",
            De = "Quelle",
            Fi = "Lähde",
            He = "מקור",
            Vi = "Nguồn",
            Pt = "Fonte",
            Ko = "소스",
            Nl = "Bron",
            It = "Sorgente",
            Ja = "ソース",
            Cs = "Zdroj",
            Pl = "Źródło",
            ZhHant = "來源",
            ZhHans = "源",
            Ru = "Источник",
            Ro = "Sursă"
        };

        public static LanguageContainer GetTranslationDataSearchDataTypeFilter = new LanguageContainer
        {
            En = "Data type",
            Sv = "Typ av data",
            Ar = "نوع البيانات",
            Th = "ประเภทข้อมูล",
            Es = "Tipo de datos",
            Fa = "نوع داده\u200Cها",
            Fr = "Type de donnée",
            Tr = "Veri tipi",
            De = "Datentyp",
            Fi = "Datatyyppi",
            He = "סוג הנתונים",
            Vi = "Loại dữ liệu",
            Pt = "Tipo de dados",
            Ko = "데이터 유형",
            Nl = "Gegevenstype",
            It = "Tipo di dati",
            Ja = "データタイプ",
            Cs = "Typ dat",
            Pl = "Typ danych",
            ZhHant = "資料類型",
            ZhHans = "数据类型",
            Ru = "Тип данных",
            Ro = "Tip de date"
        };

        /// <summary>
        /// One of two data type labels, alongside the speed monitoring container below. Its text
        /// matches, language by language, the license plate filter container that follows. The two
        /// are separate objects, so a data type name can be reworded without changing the filter
        /// caption.
        /// </summary>
        public static LanguageContainer GetTranslationLicensePlateDataType = new LanguageContainer
        {
            En = "License plate",
            Sv = "Registreringsskylt",
            Ar = "لوحة الترخيص",
            Th = "ป้ายทะเบียน",
            Es = "Matrícula",
            Fa = "پلاک",
            Fr = "Plaque d'immatriculation",
            Tr = "Plaka",
            De = "Fahrzeugkennzeichen",
            Fi = "Rekisterikilpi",
            He = "לוחית רישוי",
            Vi = "Biển số xe",
            Pt = "Placa de licença",
            Ko = "번호판",
            Nl = "Kentekenplaat",
            It = "Targa",
            Ja = "ナンバープレート",
            Cs = "Registrační značka",
            Pl = "Tablica rejestracyjna",
            ZhHant = "車牌",
            ZhHans = "牌照",
            Ru = "Номерной знак",
            Ro = "Număr de înmatriculare"
        };

        /// <summary>
        /// Caption for the license plate filter. Because it repeats the data type text above, a
        /// translation fix must be applied to both containers to keep them matching.
        /// </summary>
        public static LanguageContainer GetTranslationDataSearchLicensePlateFilter = new LanguageContainer
        {
            En = "License plate",
            Sv = "Registreringsskylt",
            Ar = "لوحة الترخيص",
            Th = "ป้ายทะเบียน",
            Es = "Matrícula",
            Fa = "پلاک",
            Fr = "Plaque d'immatriculation",
            Tr = "Plaka",
            De = "Fahrzeugkennzeichen",
            Fi = "Rekisterikilpi",
            He = "לוחית רישוי",
            Vi = "Biển số xe",
            Pt = "Placa de licença",
            Ko = "번호판",
            Nl = "Kentekenplaat",
            It = "Targa",
            Ja = "ナンバープレート",
            Cs = "Registrační značka",
            Pl = "Tablica rejestracyjna",
            ZhHant = "車牌",
            ZhHans = "牌照",
            Ru = "Номерной знак",
            Ro = "Număr de înmatriculare"
        };

        /// <summary>
        /// The second data type label, counterpart to the license plate one. Like every container
        /// in this class, it sets all 23 language properties. A language added to LanguageContainer
        /// therefore needs a line in this and every other initializer, or that property stays unset
        /// in all of them.
        /// </summary>
        public static LanguageContainer GetTranslationSpeedMonitoringDataType = new LanguageContainer
        {
            En = "Speed monitoring",
            Sv = "Hastighetsövervakning",
            Ar = "مراقبة السرعة",
            Th = "การตรวจสอบความเร็ว",
            Es = "Supervisión de velocidad",
            Fa = "نظارت بر سرعت",
            Fr = "Contrôle de vitesse",
            Tr = "Hız izleme",
            De = "Geschwindigkeitsüberwachung",
            Fi = "Nopeuden valvonta",
            He = "ניטור מהירות",
            Vi = "Giám sát tốc độ",
            Pt = "Monitoramento da velocidade",
            Ko = "속도 모니터링",
            Nl = "Snelheidsbewaking",
            It = "Monitoraggio della velocità",
            Ja = "速度監視",
            Cs = "Sledování rychlosti",
            Pl = "Monitorowanie prędkości",
            ZhHant = "速度監控",
            ZhHans = "速度监控",
            Ru = "Контроль скорости",
            Ro = "Monitorizarea vitezei"
        };

        /// <summary>
        /// Caption for the vehicle type filter, the first of four vehicle attribute captions
        /// declared in sequence: type, color, make, model.
        /// </summary>
        public static LanguageContainer GetTranslationDataSearchVehicleTypeFilter = new LanguageContainer
        {
            En = "Vehicle type",
            Sv = "Fordonstyp",
            Ar = "نوع المركبة",
            Th = "ประเภทยานพาหนะ",
            Es = "Tipo de vehículo",
            Fa = "نوع وسیله نقلیه",
            Fr = "Type de véhicule",
            Tr = "Araç tipi",
            De = "Fahrzeugtyp",
            Fi = "Ajoneuvon tyyppi",
            He = "סוג הרכב",
            Vi = "Loại phương tiện",
            Pt = "Tipo de veículo",
            Ko = "차량 유형:",
            Nl = "Voertuigtype",
            It = "Tipo veicolo",
            Ja = "車両タイプ",
            Cs = "Typ vozidla",
            Pl = "Typ pojazdu",
            ZhHant = "車輛類型",
            ZhHans = "车辆类型",
            Ru = "Тип автомобиля",
            Ro = "Tip vehicul"
        };

        /// <summary>
        /// Caption for the vehicle color filter. The text holds no format placeholder such as {0},
        /// so nothing needs to be substituted into it before display.
        /// </summary>
        public static LanguageContainer GetTranslationDataSearchVehicleColorFilter = new LanguageContainer
        {
            En = "Vehicle color",
            Sv = "Fordonets färg",
            Ar = "لون السيارة",
            Th = "สีของยานพาหนะ",
            Es = "Color del vehículo",
            Fa = "رنگ وسیله نقلیه",
            Fr = "Couleur du véhicule",
            Tr = "Araç rengi",
            De = "Fahrzeugfarbe",
            Fi = "Ajoneuvon väri",
            He = "צבע הרכב",
            Vi = "Màu xe",
            Pt = "Cor do veículo",
            Ko = "차량 색상",
            Nl = "Voertuigkleur",
            It = "Colore veicolo",
            Ja = "車両の色",
            Cs = "Barva vozidla",
            Pl = "Kolor pojazdu",
            ZhHant = "車輛顏色",
            ZhHans = "车辆颜色",
            Ru = "Цвет автомобиля",
            Ro = "Culoarea autovehiculului"
        };

        /// <summary>
        /// Caption for the vehicle make filter, placed between color and model. As with the others,
        /// the text is read one language property at a time, and this class has no fallback between
        /// languages.
        /// </summary>
        public static LanguageContainer GetTranslationDataSearchVehicleMakeFilter = new LanguageContainer
        {
            En = "Vehicle make",
            Sv = "Fordonsmärke",
            Ar = "لعلامة التجارية للمركبة",
            Th = "ยี่ห้อของรถยนต์",
            Es = "Marca del vehículo",
            Fa = "برند خودرو",
            Fr = "Marque du véhicule",
            Tr = "Araç markası",
            De = "Fahrzeugmarke",
            Fi = "Ajoneuvon merkki",
            He = "מותג הרכב",
            Vi = "Thương hiệu phương tiện",
            Pt = "Marca do veículo",
            Ko = "차량 브랜드",
            Nl = "Voertuigmerk",
            It = "Marca veicolo",
            Ja = "車両ブランド",
            Cs = "Značka vozu",
            Pl = "Marka pojazdu",
            ZhHant = "車輛品牌",
            ZhHans = "车辆品牌",
            Ru = "Марка автомобиля",
            Ro = "Marcă vehicul"
        };

        /// <summary>
        /// Caption for the vehicle model filter, the last of the vehicle attribute captions before
        /// the zone and speed filters.
        /// </summary>
        public static LanguageContainer GetTranslationDataSearchVehicleModelFilter = new LanguageContainer
        {
            En = "Vehicle model",
            Sv = "Fordonsmodell",
            Ar = "طراز المركبة",
            Th = "รุ่นของรถยนต์",
            Es = "Modelo de vehículo",
            Fa = "مدل خودرو",
            Fr = "Modèle du véhicule",
            Tr = "Araç modeli",
            De = "Fahrzeugmodell",
            Fi = "Ajoneuvon malli",
            He = "דגם הרכב",
            Vi = "Mẫu phương tiện",
            Pt = "Tipo do veículo",
            Ko = "차량 모델",
            Nl = "Voertuigmodel",
            It = "Modello veicolo",
            Ja = "車両モデル",
            Cs = "Model vozu",
            Pl = "Model pojazdu",
            ZhHant = "車輛型號",
            ZhHans = "车辆型号",
            Ru = "Модель автомобиля",
            Ro = "Tip vehicul"
        };

        /// <summary>
        /// Caption for the zone filter. De, Fr and Nl use the same word as En, but each is still
        /// set explicitly, so no language depends on another language's value.
        /// </summary>
        public static LanguageContainer GetTranslationDataSearchZoneFilter = new LanguageContainer
        {
            En = "Zone",
            Sv = "Zon",
            Ar = "المنطقة",
            Th = "โซน",
            Es = "Zona",
            Fa = "منطقه",
            Fr = "Zone",
            Tr = "Bölge",
            De = "Zone",
            Fi = "Vyöhyke",
            He = "אזור",
            Vi = "Vùng",
            Pt = "Zona",
            Ko = "영역",
            Nl = "Zone",
            It = "Zona",
            Ja = "ゾーン",
            Cs = "Zóna",
            Pl = "Strefa",
            ZhHant = "區域",
            ZhHans = "区域",
            Ru = "Зона",
            Ro = "Zonă"
        };

        /// <summary>
        /// Caption for the lower bound of a speed range, paired with the lower-than caption that
        /// follows. In most languages the two differ only in the comparison word, while the Ja
        /// values read as minimum and maximum speed instead. The Tr value ends in a colon, reading
        /// as a lead-in to the entered number.
        /// </summary>
        public static LanguageContainer GetTranslationDataSearchSpeedGreaterThanFilter = new LanguageContainer
        {
            En = "Speed greater than",
            Sv = "Hastighet högre än",
            Ar = "السرعة أعلى من",
            Th = "ความเร็วมากกว่า",
            Es = "Velocidad superior a",
            Fa = "سرعت بیشتر از",
            Fr = "Vitesse supérieure à",
            Tr = "Hızı şundan yüksek:",
            De = "Geschwindigkeit größer als",
            Fi = "Nopeus yli",
            He = "מהירות גבוהה מאשר",
            Vi = "Tốc độ cao hơn",
            Pt = "Velocidade superior a",
            Ko = "다음 이상의 속도",
            Nl = "Snelheid hoger dan",
            It = "Velocità superiore a",
            Ja = "最低速度",
            Cs = "Rychlost vyšší než",
            Pl = "Prędkość większa niż",
            ZhHant = "速度大於",
            ZhHans = "速度大于",
            Ru = "Скорость больше, чем",
            Ro = "Viteză mai mare decât"
        };

        /// <summary>
        /// Caption for the upper bound of the same speed range. Neither speed caption includes a
        /// unit, so any unit shown with the value must be added outside these containers.
        /// </summary>
        public static LanguageContainer GetTranslationDataSearchSpeedLowerThanFilter = new LanguageContainer
        {
            En = "Speed lower than",
            Sv = "Hastighet lägre än",
            Ar = "السرعة أقل من",
            Th = "ความเร็วน้อยกว่า",
            Es = "Velocidad inferior a",
            Fa = "سرعت کمتر از",
            Fr = "Vitesse inférieure à",
            Tr = "Hız şundan düşük:",
            De = "Geschwindigkeit kleiner als",
            Fi = "Nopeus alle",
            He = "מהירות נמוכה מאשר",
            Vi = "Tốc độ thấp hơn",
            Pt = "Velocidade inferior a",
            Ko = "다음 이하의 속도",
            Nl = "Snelheid lager dan",
            It = "Velocità inferiore a",
            Ja = "最高速度",
            Cs = "Rychlost nižší než",
            Pl = "Prędkość mniejsza niż",
            ZhHant = "速度低於",
            ZhHans = "速度低于",
            Ru = "Скорость ниже, чем",
            Ro = "Viteză mai mică decât"
        };
    }
}
