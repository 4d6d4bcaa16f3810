namespace CommLib
{
    /// <summary>
    /// The brand the console is shipped under. The callers' spellings of one brand are aliases
    /// (the value is only compared); Normal is the default brand.
    /// </summary>
    public enum BrandSetting
    {
        Alririo = 0,
        Gateway,
        Founder,
        Western16,

        BRAND_ALRIRIO = Alririo,
        Normal = Alririo,
        BRAND_GATEWAY = Gateway,
        eGateway = Gateway,
        BRAND_FOUNDER = Founder,
        eFounder = Founder,
    }
}
