namespace TeltaTro.MelsaNex.MiWFS
{
    ///<summary>DistanceUnit</summary>
    public enum DistanceUnit
    {
        ///<summary>Centimeter</summary>
        Centimeter = 6,
        ///<summary>Chain</summary>
        Chain = 31,
        ///<summary>Degree</summary>
        Degree = 13,
        ///<summary>Foot</summary>
        Foot = 3,
        ///<summary>Inch</summary>
        Inch = 2,
        ///<summary>Kilometer</summary>
        Kilometer = 1,
        ///<summary>Link</summary>
        Link = 30,
        ///<summary>Meter</summary>
        Meter = 7,
        ///<summary>Mile</summary>
        Mile = 0,
        ///<summary>Millimeter</summary>
        Millimeter = 5,
        ///<summary>Nautical Mile</summary>
        NauticalMile = 9,
        ///<summary>Rod</summary>
        Rod = 32,
        ///<summary>Survey Foot</summary>
        SurveyFoot = 8,
        ///<summary>Yard</summary>
        Yard = 4
    }
}
