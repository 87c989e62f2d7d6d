/*
 * Shared factory whose one operation here copies a native geometry into a native collection,
 * reaching both objects through their IGeoObject.GetUnManagedInternal handles.
 */
using Interfaces = TeltaTro.MelsaNex.Controllers;
namespace TeltaTro.MelsaNex.Controllers
{
    using System.Runtime.InteropServices;

    public partial class mGeoObjectFactory : Interfaces.IGeoObjectFactory
    {
        private static mGeoObjectFactory _factory;

        private mGeoObjectFactory()
        {
        }

        /// <summary>
        /// Locks the collection and then the object, and passes allowOverride to
        /// CopyObjIntoCollection as 1 or 0. It unlocks the two in reverse order, and a nonzero
        /// native result means the copy succeeded.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe virtual bool CopyObjectIntoCollection(Interfaces.IGeoObject collectionGeoObject, Interfaces.IGeoObject geoObject, [MarshalAs(UnmanagedType.U1)] bool allowOverride)
        {
            ulong hCollection = (ulong) collectionGeoObject.GetUnManagedInternal();
            OBJECT* pCollection = Module1.LockMIObject(hCollection);
            ulong hObject = (ulong) geoObject.GetUnManagedInternal();
            OBJECT* pObject = Module1.LockMIObject(hObject);
            bool copied = Module1.CopyObjIntoCollection(pCollection, pObject, !allowOverride ? ((short) 0) : ((short) 1)) != 0;
            Module1.UnLockMIObject(hObject);
            Module1.UnLockMIObject(hCollection);
            return copied;
        }

        /// <summary>
        /// The private constructor makes this the only way to get an instance, which is created on
        /// the first call.
        /// </summary>
        public static mGeoObjectFactory Instance()
        {
            if (_factory == null)
            {
                _factory = new mGeoObjectFactory();
            }
            return _factory;
        }
    }
}
