namespace GalleVan.LC200Series.CYNERIA
{
    /// <summary>Values of the Ready property.</summary>
    internal enum EState
    {
        NotReady = 0,
        Ready = 1
    }

    /// <summary>Status codes the sampler reports (values of the Status property).</summary>
    internal enum EStatus
    {
        Ready = 0,
        NotReady,
        Error,
        Running,
        FlushingNeedle,
        AdjustingNeedle,
        DecodingTray,
        NoVialDetected = 7
    }

    /// <summary>Tray codes the sampler reports (values of the Tray property).</summary>
    internal enum ETray
    {
        NoTray = -1,
        Vials_25 = 0,
        Vials_100,
        Vials_225,
        Vials_85,
        Vials_205,
        MicroPlate,
        Vials_96,
        Diluant,
        Dissolution,
        Microtiter,
        Peltier,
        DoubleMT,
        DoubleDeepMT,
        DoubleMTPeltier,
        Twister = 14
    }
}
