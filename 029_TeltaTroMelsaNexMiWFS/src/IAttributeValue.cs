using System;

namespace TeltaTro.MelsaNex.MiWFS
{
    ///<summary>IAttributeValue</summary>
    public interface IAttributeValue
    {
        ///<summary>DataType</summary>
        MiDbType DataType { get; }

        /// <summary>
        /// Gets whether the value is null or not.
        /// </summary>
        bool IsNull { get; }

        ///<summary>GetBoolean</summary>
        bool GetBoolean();
        ///<summary>GetInt</summary>
        int GetInt();
        ///<summary>GetShort</summary>
        short GetShort();
        ///<summary>GetDouble</summary>
        double GetDouble();
        ///<summary>GetString</summary>
        string GetString();
        ///<summary>GetDateTime</summary>
        DateTime GetDateTime();
        ///<summary>GetDate</summary>
        Date GetDate();
        ///<summary>GetTime</summary>
        Time GetTime();
        ///<summary>GetFeatureGeometry</summary>
        MiGeometry.FeatureGeometry GetFeatureGeometry();

        ///<summary>SetNull</summary>
        void SetNull();
        ///<summary>SetBoolean</summary>
        void SetBoolean(bool value);
        ///<summary>SetInt</summary>
        void SetInt(int value);
        ///<summary>SetShort</summary>
        void SetShort(short value);
        ///<summary>SetDouble</summary>
        void SetDouble(double value);
        ///<summary>SetString</summary>
        void SetString(string value);
        ///<summary>SetFeatureGeometry</summary>
        void SetFeatureGeometry(MiGeometry.FeatureGeometry value);
        ///<summary>SetDateTime</summary>
        void SetDateTime(DateTime value);
        ///<summary>SetDate</summary>
        void SetDate(Date value);
        ///<summary>SetTime</summary>
        void SetTime(Time value);
    }
}
