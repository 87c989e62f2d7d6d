namespace TeltaTro.MelsaNex.MiWFS
{
    ///<summary>AreaUnit</summary>
    public enum AreaUnit
    {
        ///<summary>Acre</summary>
        Acre = 28,
        ///<summary>Hectare</summary>
        Hectare = 29,
        ///<summary>Perch</summary>
        Perch = 36,
        ///<summary>Rood</summary>
        Rood = 37,
        ///<summary>Square Centimeter</summary>
        SquareCentimeter = 20,
        ///<summary>Square Chain</summary>
        SquareChain = 34,
        ///<summary>Square Foot</summary>
        SquareFoot = 17,
        ///<summary>Square Inch</summary>
        SquareInch = 16,
        ///<summary>Square Kilometer</summary>
        SquareKilometer = 15,
        ///<summary>Square Link</summary>
        SquareLink = 33,
        ///<summary>Square Meter</summary>
        SquareMeter = 21,
        ///<summary>Square Mile</summary>
        SquareMile = 14,
        ///<summary>Square Millimeter</summary>
        SquareMillimeter = 19,
        ///<summary>Square Nautical Mile</summary>
        SquareNauticalMile = 23,
        ///<summary>Square Pica</summary>
        SquarePica = 26,
        ///<summary>Square Point</summary>
        SquarePoint = 25,
        ///<summary>Square Rod</summary>
        SquareRod = 35,
        ///<summary>Square Survey Foot</summary>
        SquareSurveyFoot = 22,
        ///<summary>Square Twip</summary>
        SquareTwip = 24,
        ///<summary>Square Yard</summary>
        SquareYard = 18
    }
}
