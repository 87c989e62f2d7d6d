namespace TeltaTro.MelsaNex.Interop
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// Manages tracking unique objects, used by ProAppDomainManger.CreateObjectInstance
    /// </summary>
    static class ObjectUniqueID
    {
        /// <summary>
        /// There is one generator per AppDomain. Ids start at 1 and are never reused, and a seen
        /// object always returns its first id.
        /// </summary>
        private static readonly ObjectIDGenerator IDGen = new ObjectIDGenerator();

        /// <summary>
        /// Generates a unique identifier for each object.
        /// If a reference to the object has been previously generated, it returns the same unique identifier for the object.
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="firstTime"></param>
        /// <returns></returns>
        public  static Int32 GetObjectID(this Object obj, out bool firstTime)
        {
            // The long id is narrowed without a check and would wrap past Int32.MaxValue.
            return (Int32)IDGen.GetId(obj, out firstTime);
        }
    }
}
