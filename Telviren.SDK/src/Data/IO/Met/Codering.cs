namespace Telviren.SDK.Data.IO.Met
{
    /// <summary>
    /// Point code of a MET measurement, the first field of a METING line. Meting parses it with
    /// Enum.Parse, which also takes a number not named here, so unnamed codes keep their value.
    /// </summary>
    public enum Codering
    {
        Onbekend = 0,
        Profielpunt = 1,
        Waterlijn = 22,
        Einde = 99
    }
}
