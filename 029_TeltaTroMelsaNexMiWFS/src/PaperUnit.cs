namespace TeltaTro.MelsaNex.MiWFS
{
    ///<summary>PaperUnit</summary>
    public enum PaperUnit
    {
        ///<summary>Centimeter</summary>
        Centimeter = 6,
        ///<summary>Foot</summary>
        Foot = 3,
        ///<summary>Inch</summary>
        Inch = 2,
        ///<summary>Meter</summary>
        Meter = 7,
        ///<summary>Millimeter</summary>
        Millimeter = 5,
        ///<summary>Pica</summary>
        Pica = 12,
        ///<summary>Point</summary>
        Point = 11,
        ///<summary>Twip</summary>
        Twip = 10
    }
}
