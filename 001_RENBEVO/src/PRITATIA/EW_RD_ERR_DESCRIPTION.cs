namespace PRITATIA
{
    /// <summary>
    /// The access control a passport read asks for (the request's AccessControl value).
    /// </summary>
    public enum ACCESSTYPE
    {
        AUTOMAIIC = 0,
        BAC = 1,
        PACE = 2
    }

    /// <summary>
    /// Results of the passport reader library and the passport status sent to the web page.
    /// </summary>
    public enum EW_RD_ERR_DESCRIPTION
    {
        ELY_SUCCESS = 0,
        ELY_APPLICATION_E_PPRESENT = 1,
        ELY_APPLICATION_E_PABSENT = RENBEVO.ReturnCode.WP_DOCUMENT_NOT_FOUND,
        ELY_APPLICATION_E_READER_PARAM = RENBEVO.ReturnCode.WP_PARAMETERS_ERROR
    }
}
