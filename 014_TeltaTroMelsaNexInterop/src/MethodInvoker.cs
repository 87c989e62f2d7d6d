/*
 * Performs reflection calls requested as Arg arrays: CallMethod and CreateInstance collect public
 * methods or constructors, grade each candidate with ArgsMatch as Yes, Maybe or No, convert the
 * Args with GetObjectArray, invoke the chosen member, and write results back through InitReturnArg
 * and RefreshByRefArgs. AddOrRemoveEventHandler attaches a named public method of one object to a
 * named event of another, or detaches it. All of them share the integer-keyed object dictionary
 * given to the constructor. This and RefPtr Args are looked up in it by ID, and non-primitive
 * return values are added to it under the ID from ObjectUniqueID. Conversion errors become
 * MiInvalidArgumentException and errors raised by the invoked member become MiUserException, while
 * an ArgumentException raised during matching or invocation passes through unchanged.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace TeltaTro.MelsaNex.Interop
{
    /// <summary>Provides methods for invoking and calling methods</summary>
    internal class MethodInvoker
    {
        /// <summary>Value indicates if parameters match</summary>
        private enum ParametersMatch
        {
            /// <summary>Parameters match</summary>
            Yes,
            /// <summary>Parameters do not match</summary>
            No,
            /// <summary>Parameters may match</summary>
            Maybe
        }

        /// <summary>The .NET object list for COM2Com scripts</summary>
        internal readonly Dictionary<int, object> _clrObjectList;

        /// <summary>Initializes a new instance of the <see cref="MethodInvoker"/> class.</summary>
        /// <param name="objList">List of .NET objects.</param>
        /// <exception cref="System.SystemException">Initialization failed</exception>
        public MethodInvoker(Dictionary<int, object> objList)
        {
            // A null dictionary is rejected here because every This/RefPtr lookup and every
            // registered return value goes through it.
            if (objList == null)
            {
                throw new SystemException("Initialization failed");
            }
            // The caller's dictionary is stored by reference, so entries added by InitReturnArg
            // land in the same instance the caller holds.
            _clrObjectList = objList;
        }

        /// <summary>Calls a .NET class method</summary>
        /// <param name="t">.NET type to generate object from.</param>
        /// <param name="methodName">Exact name of method to execute.</param>
        /// <param name="args">Arguments to pass to method.</param>
        /// <param name="returnArg">Object to return value to (null if return should be ignored)</param>
        /// <param name="target">.Net Object to call the method on (null if method is static)</param>
        /// <exception cref="MiInvalidTargetException">The method could not be called on the object.</exception>
        /// <exception cref="MiMethodNotFoundException">No method matches the given specifications</exception>
        /// <exception cref="MiAmbiguousCallException">More than one methods match the given specifications.</exception>
        /// <exception cref="MiInvalidArgumentException">The arguments could not be retrieved.</exception>
        /// <exception cref="MiUserException">The method that was called had a problem during execution.</exception>
        public void CallMethod(Type t, string methodName, Arg[] args, SimpleArg returnArg, object target)
        {
            // target will be null if the method is static, otherwise the object to call the
            // method on
            if (target != null)
            {
                // The runtime type of the target is checked before any method lookup, so a
                // mismatched object fails as MiInvalidTargetException without scanning the method
                // table.
                Type type = target.GetType();
                // Accepted are the exact type, a subclass, any type that t is assignable from
                // (which covers interface implementations), or an object whose runtime type is
                // exactly MarshalByRefObject; for example, t = IDisposable with a MemoryStream
                // target passes through IsAssignableFrom.
                if (type != t && !type.IsSubclassOf(t) && !t.IsAssignableFrom(type) && type != typeof(MarshalByRefObject))
                {
                    string message = string.Format("Invalid target type: {0} is not equal, assignable, or a subclass of {1}", type, t);
                    throw new MiInvalidTargetException(methodName, message);
                }
            }
            // methodToInvoke ends up holding the exact match, or else the first Maybe candidate;
            // ambiguous records that a second Maybe was seen.
            MethodInfo methodToInvoke = null;
            bool ambiguous = false;

            // Get the number of arguments
            int count = args == null ? 0 : args.Length;

            // For an interface, GetMethods returns only members declared on that interface itself,
            // so GetAllMethods also gathers the methods of every inherited interface; for classes,
            // GetMethods already includes inherited public static and instance methods.
            var methodInfos = t.IsInterface ? GetAllMethods(t) : t.GetMethods();

            MethodInfo[] m = methodInfos.ToArray();

            // Candidates are scanned in reflection order; only name and parameter count are
            // filtered here, and ArgsMatch grades the rest.
            for (int k = 0; k < m.Length; k++)
            {
                // This method has the same number of arguments as args so we will potentially
                // match
                ParameterInfo[] reflectedParams = m[k].GetParameters();
                string reflectedMethodName = m[k].Name;
                // The name comparison is ordinal and case-sensitive.
                if ((reflectedParams.Length == count) && (reflectedMethodName == methodName))
                {
                    ParametersMatch paramsMatch = ArgsMatch(args, reflectedParams);
                    switch (paramsMatch)
                    {
                        // An exact match replaces any earlier Maybe held in methodToInvoke, so an
                        // exact overload wins even when inexact ones were seen before it.
                        case ParametersMatch.Yes:
                            methodToInvoke = m[k];
                            ambiguous = false;
                            break;
                        case ParametersMatch.Maybe:
                            // A second "Maybe" is recorded as an ambiguity, which is reported
                            // only if no later overload matches exactly.
                            if (methodToInvoke == null)
                            {
                                methodToInvoke = m[k];
                            }
                            else
                            {
                                // Already one "maybe" and multiple maybes are not allowed.
                                ambiguous = true;
                            }
                            break;
                    }
                    if (paramsMatch == ParametersMatch.Yes)
                    {
                        break; // method found, we can immediately execute the call
                    }
                }
            }
            // Ambiguity is checked before the not-found case, because methodToInvoke still holds
            // the first Maybe when two or more were found.
            if (ambiguous)
            {
                throw new MiAmbiguousCallException(methodName);
            }
            // Reached when no method had the right name and count, or every such method graded No.
            if (methodToInvoke == null)
            {
                throw new MiMethodNotFoundException(methodName);
            }

            // Execute the call using a new object array
            object[] objs;
            try
            {
                // The parameters come from the chosen overload, so each Arg is converted by
                // position to that overload's declared type.
                objs = GetObjectArray(args, methodToInvoke.GetParameters());
            }
            catch (ArgumentException mare)
            {
                // ArgumentException here includes the ArgumentNullException that GetObjectArray
                // throws for an unknown object ID, so an unknown ID is reported as an invalid
                // argument.
                throw new MiInvalidArgumentException(methodName, mare);
            }
            catch (InvalidCastException ice)
            {
                // Raised, for example, by a failed unboxing or IntPtr cast inside the conversion.
                throw new MiInvalidArgumentException(methodName, ice);
            }
            try
            {
                // Invoke writes the final values of ref and out parameters back into objs, which
                // RefreshByRefArgs then copies to the script-side Args.
                object value = methodToInvoke.Invoke(target, objs);
                if (returnArg != null)
                {
                    // If InitReturnArg throws, the method has already run but RefreshByRefArgs is
                    // skipped.
                    InitReturnArg(value, returnArg);
                }
                RefreshByRefArgs(args, objs);
            }
            catch (TargetInvocationException tie)
            {
                // The invoked member's own exception arrives wrapped; its type name and message
                // are passed on, and an empty pair is used when there is no inner exception.
                if (tie.InnerException != null)
                {
                    throw new MiUserException(tie.InnerException.GetType().Name, tie.InnerException.Message);
                }
                else
                {
                    throw new MiUserException("", "");
                }
            }
            catch (ArgumentException)  
            {
                // An ArgumentException from Invoke (arguments that do not fit the parameter types)
                // or from InitReturnArg (unsupported return kind) is rethrown unchanged rather
                // than wrapped.
                throw; 
            }
            catch (Exception e)
            {
                // Anything else, such as the TargetException that Invoke raises for an instance
                // method with a null target, becomes MiUserException.
                throw new MiUserException(e.GetType().Name, e.Message);
            }
        }

        /// <summary>Gets the inherited interfaces.</summary>
        /// <remarks>
        /// Warning: TypeInfo cannot be specified as an interface in order to gather all of the interfaces!!
        /// </remarks>
        /// <param name="type">The type.</param>
        private IEnumerable<Type> GetInheritedInterfaces(Type type)
        {
            // Returns the ancestors before the interface itself, and an empty list for a
            // non-interface type. GetInterfaces on an interface already returns every inherited
            // interface, so the recursion yields duplicates: for IC : IB and IB : IA it can
            // produce IA, IB, IA, IC.
            var tilst = new List<Type>();

            if (type.IsInterface)
            {
                foreach (var ip in type.GetInterfaces())
                {
                    tilst.AddRange(GetInheritedInterfaces(ip));
                }
                tilst.Add(type);
            }
            return tilst;
        }

        /// <summary>Gets all methods including all of the inherited interface types</summary>
        /// <param name="type">The type.</param>
        private IEnumerable<MethodInfo> GetAllMethods(Type type)
        {
            // Distinct removes the repeated interfaces so that each declared method is listed
            // once; methods with the same signature declared on two different interfaces still
            // remain as separate candidates.
            var tilst = GetInheritedInterfaces(type).Distinct().ToList();

            var mlist = new List<MethodInfo>();

            foreach (var ip in tilst)
            {
                mlist.AddRange(ip.GetMethods());
            }

            return mlist.ToArray();
        }

        /// <summary>Creates a object via the ConstructorInfo class.</summary>
        /// <param name="type">The type.</param>
        /// <param name="args">The arguments.</param>
        /// <param name="returnArg">The return argument.</param>
        /// <exception cref="MiMethodNotFoundException">No constructor matches the given specifications</exception>
        /// <exception cref="MiInvalidArgumentException">The arguments could not be retrieved.</exception>
        /// <exception cref="MiUserException">The constructor that was called had a problem during execution.</exception>
        public void CreateInstance(Type type, Arg[] args, SimpleArg returnArg)
        {
            // paramsMatch ends up as the grade of the last constructor examined, which is the
            // exact match when the loop breaks.
            ParametersMatch paramsMatch = ParametersMatch.No;

            ConstructorInfo constructorInfo = null;

            ConstructorInfo maybeConstructor = null;

            // Unlike CallMethod, a second "Maybe" is not reported as ambiguous. After the loop,
            // constructorInfo holds the "Yes" match or else the first "Maybe" match, if any.
            foreach (var constructorInfo1 in type.GetConstructors())
            {
                // constructorInfo tracks the constructor being examined, so after a full loop
                // without an exact match it points at the last one, whatever its grade.
                constructorInfo = constructorInfo1;
                ParameterInfo[] reflectedParams = constructorInfo.GetParameters();
                // ArgsMatch also compares parameter counts, so constructors of other arities
                // simply grade No.
                paramsMatch = ArgsMatch(args, reflectedParams);
                if (paramsMatch == ParametersMatch.Yes)
                {
                    break; // constructor found, we can immediately execute the call
                }
                if (paramsMatch == ParametersMatch.Maybe && maybeConstructor == null)
                {
                    maybeConstructor = constructorInfo;
                }
            }
            // Example: with constructors graded Maybe and then No, the loop ends with No, and this
            // step restores the first Maybe so that creation still proceeds.
            if (paramsMatch != ParametersMatch.Yes && maybeConstructor != null)
            {
                constructorInfo = maybeConstructor;
                paramsMatch = ParametersMatch.Maybe;
            }
            // Not found is thrown only when no constructor matched with "Yes" or "Maybe".
            if (paramsMatch == ParametersMatch.No)
            {
                // A type with no public constructors never enters the loop and also ends here.
                throw new MiMethodNotFoundException(type.Name);
            }

            object[] objs;
            // objs starts empty. GetObjectArray returns null for null or empty args, and
            // Activator.CreateInstance treats a null argument array like an empty one, which
            // selects the parameterless constructor.
            objs = new object[] { };
            // Execute the call using a new object array
            try
            {
                // constructorInfo is non-null here, because a No grade has already thrown and a
                // Yes or Maybe grade needs at least one constructor.
                if (constructorInfo != null)
                    objs = GetObjectArray(args, constructorInfo.GetParameters());
            }
            catch (ArgumentException mare)
            {
                throw new MiInvalidArgumentException(type.Name, mare);
            }
            catch (InvalidCastException ice)
            {
                throw new MiInvalidArgumentException(type.Name, ice);
            }
            try
            {
                // Activator selects a constructor again from the runtime types of the converted
                // values; constructorInfo only decided how each Arg was converted.
                var value = Activator.CreateInstance(type, objs);
                // With a null returnArg the object is still created, but InitReturnArg returns at
                // once without registering it.
                InitReturnArg(value, returnArg);
            }
            catch (TargetInvocationException tie)
            {
                if (tie.InnerException != null)
                {
                    throw new MiUserException(tie.InnerException.GetType().Name, tie.InnerException.Message);
                }
                else
                {
                    throw new MiUserException("", "");
                }
            }
            catch (ArgumentException)   
            { 
                // Same exception mapping as in CallMethod.
                throw; 
            }
            catch (Exception e)
            {
                throw new MiUserException(e.GetType().Name, e.Message);
            }
        }
        
        /// <summary>Adds or removes a method handler</summary>
        /// <param name="args">Arguments to pass to method.</param>
        /// <param name="target">.Net Object to call the method on (null if method is static)</param>
        /// <param name="bIsRemove">If false the method handler is added, otherwise removed.</param>
        /// <exception cref="System.ArgumentNullException"></exception>
        /// <exception cref="MiUserException"></exception>
        public void AddOrRemoveEventHandler(Arg[] args, object target, bool bIsRemove = false)
        {
            // The three Args are read as the event name (a string), the handler object (a This ID)
            // and the handler method name (a string); target is the object whose event is changed.
            if (target != null && args != null && args.Length == 3)
            {
                // Only String, StringFixed and This Args produce values, and any other kind is
                // skipped, so the collected list then falls short of three.
                ArrayList objList = new ArrayList();
                foreach (Arg arg in args)
                {
                    object o = null;
                    switch (arg.ParamType)
                    {
                        case MbParamType.StringFixed:
                        case MbParamType.String:
                            o = arg.GetObject(typeof(System.String));
                            break;
                        case MbParamType.This:
                            try
                            {
                                // The This Arg carries an integer ID that is resolved through the
                                // shared dictionary; an unknown ID surfaces as
                                // ArgumentNullException.
                                o = _clrObjectList[(int)arg.GetObject(typeof(int))];
                            }
                            catch (KeyNotFoundException)
                            {
                                throw new ArgumentNullException();
                            }
                            break;
                    }
                    if (o != null)
                    {
                        objList.Add(o);
                    }
                }
                // With fewer than three usable values the call ends silently, and no handler is
                // added or removed.
                if (objList.Count != 3)
                {
                    return;
                }
                // The positions line up with args only because all three Args produced a value:
                // index 0 is the event name, 1 the handler object and 2 the handler method name.
                var targetObj = objList[1];
                string eventName = objList[0] as string;
                string methodName = objList[2] as string;

                if ((methodName != null) && (eventName != null))
                {
                    try
                    {
                        // GetMethod looks up a public method by name. If none exists, m is null
                        // and CreateDelegate throws ArgumentNullException; if several overloads
                        // share the name, the resulting AmbiguousMatchException becomes
                        // MiUserException.
                        var m = (targetObj.GetType()).GetMethod(methodName);
                        // An unknown event name leaves e null, and the NullReferenceException on
                        // the next line is reported as MiUserException.
                        var e = target.GetType().GetEvent(eventName);
                        // The method must fit the event's delegate signature; otherwise
                        // CreateDelegate throws an ArgumentException, which is rethrown as is.
                        var del = Delegate.CreateDelegate(e.EventHandlerType, targetObj, m);
                        if (!bIsRemove)
                        {
                            e.AddEventHandler(target, del);
                        }
                        else
                        {
                            // Removal works with a freshly created delegate because delegates
                            // compare equal when they share target object and method, so this
                            // detaches a handler added earlier for the same pair.
                            e.RemoveEventHandler(target, del);
                        }
                    }
                    catch (TargetInvocationException tie)
                    {
                        if (tie.InnerException != null)
                        {
                            throw new MiUserException(tie.InnerException.GetType().Name, tie.InnerException.Message);
                        }
                        else
                        {
                            throw new MiUserException("", "");
                        }
                    }
                    catch (ArgumentException)
                    {
                        throw;
                    }
                    catch (Exception e)
                    {
                        throw new MiUserException(e.GetType().Name, e.Message);
                    }
                }
                else
                {
                    throw new ArgumentNullException();
                }
            }
            else
            {
                // A null target, null args or any Arg count other than three is rejected before
                // any lookup.
                throw new ArgumentNullException();
            }
        }

        /// <summary>
        /// Initializes the return argument.
        /// Returns either the object itself for simple types or string,
        /// or the ID for all other objects.
        /// </summary>
        /// <param name="fromReturnArg">From return argument.</param>
        /// <param name="toReturnArg">To return argument.</param>
        /// <exception cref="System.ArgumentException"></exception>
        private void InitReturnArg(Object fromReturnArg, SimpleArg toReturnArg)
        {
            // A null toReturnArg means the caller ignores the result.
            if (toReturnArg == null)
            {
                return;
            }
            if (fromReturnArg == null)
            {
                // A null result leaves the String, StringFixed, Array and Struct kinds untouched
                // and sets every other kind, including This and RefPtr, to 0.
                switch (toReturnArg.ParamType)
                {
                    case MbParamType.String:
                    case MbParamType.StringFixed:
                    case MbParamType.Array:
                    case MbParamType.Struct:
                        break;
                    default:
                        toReturnArg.Data = 0; 
                        break;
                }
            }
            else
            {
                // IsPrimitive covers the numeric types, bool, char, IntPtr and UIntPtr; these and
                // strings are returned by value, whatever kind was requested.
                if ((fromReturnArg.GetType().IsPrimitive) || (fromReturnArg is String))
                {
                    toReturnArg.Data = fromReturnArg;
                }
                else if (fromReturnArg.GetType().IsEnum)
                {
                    // Enums come back as the value of their underlying integer type.
                    toReturnArg.Data = Convert.ChangeType(fromReturnArg, Enum.GetUnderlyingType(fromReturnArg.GetType()));
                }
                else if ((toReturnArg.ParamType == MbParamType.This)
                         || (toReturnArg.ParamType == MbParamType.RefPtr)
                         || (toReturnArg.ParamType == MbParamType.Integer))
                {
                    // Any other value, including structs such as decimal or DateTime, is returned
                    // as the ID from ObjectUniqueID.GetObjectID and registered so that later
                    // This/RefPtr Args can refer to it.
                    toReturnArg.Data = ObjectUniqueID.GetObjectID(fromReturnArg, out bool firstTime);

                    // The object is added when firstTime is set or its ID is not yet a key; a
                    // duplicate key makes Add throw, the exception is swallowed, and the existing
                    // entry for that ID is kept.
                    if (firstTime || !_clrObjectList.ContainsKey((int)toReturnArg.Data))
                    {
                        try
                        {
                            _clrObjectList.Add((int)toReturnArg.Data, fromReturnArg);
                        }
                        catch (ArgumentException)
                        {
                        }
                    }
                }
                else
                {
                    // Any other requested kind cannot carry a non-primitive object; CallMethod and
                    // CreateInstance rethrow this unchanged, after the member has already run.
                    throw new ArgumentException();
                }
            }
        }

        /// <summary>
        /// Checks if passed Arg's match those required for a given
        /// method.
        /// </summary>
        /// <param name="args">The args.</param>
        /// <param name="reflectedParams">Parameters from c# reflection</param>
        /// <returns>Matching value</returns>
        private ParametersMatch ArgsMatch(IList<Arg> args, IList<ParameterInfo> reflectedParams)
        {
            // Any wrong argument gives No; otherwise any struct-related argument gives Maybe; else
            // the grade is Yes. Example: Args (Integer, Struct) against parameters (int, a struct
            // type the Struct Arg fits) count one correct and one maybe, so the grade is Maybe.
            ParametersMatch retVal = ParametersMatch.No;
            int argLength = args == null ? 0 : args.Count;
            // A count mismatch returns No at once; zero Args against zero parameters skip the loop
            // and grade Yes.
            if (argLength == reflectedParams.Count)
            {
                int argsCorrect = 0;
                int argsWrong = 0;
                int argsMaybe = 0;
                // The loop stops at the first wrong argument, so later Args are neither inspected
                // nor looked up.
                for (int i = 0; (i < argLength) && (argsWrong == 0); i++)
                {
                    // the parameter that is contained by the method that the call is trying to invoke
                    var methodParamType = reflectedParams[i].ParameterType;

                    // .net primitive nullable types are allowed, so if the param type is one of them then use
                    // the .net primitive underlying type as the param type instead.
                    Type PrimitiveType;
                    if (methodParamType.IsNullable(out PrimitiveType))
                    {
                        methodParamType = PrimitiveType;
                    }

                    // args is non-null whenever the loop body runs, since a null list gives a
                    // length of 0.
                    if (args != null)
                    {
                        switch (args[i].ParamType)
                        {
                            // Accept primitive types
                            case MbParamType.IntPtr:
                            case MbParamType.String:
                            case MbParamType.StringFixed:
                            case MbParamType.Integer:
                            case MbParamType.LargeInt:
                            case MbParamType.SmallInt:
                            case MbParamType.Float:
                            case MbParamType.Logical:
                                // Primitive kinds defer to Arg.ParamTypeMatchesTypeString with the
                                // Arg's ByRef flag; in addition, an Integer Arg is accepted for
                                // any enum parameter.
                                if (Arg.ParamTypeMatchesTypeString(args[i].ParamType, false, args[i].ByRef, methodParamType) ||
                                    methodParamType.IsEnum && args[i].ParamType == MbParamType.Integer)
                                {
                                    argsCorrect++;
                                }
                                else
                                {
                                    argsWrong++;
                                }
                                break;
                            case MbParamType.This:
                            case MbParamType.RefPtr:
                                try
                                {
                                    // This and RefPtr Args hold an object ID, and the referenced
                                    // object must fit the parameter by the same rules as the
                                    // CallMethod target check. An unknown ID throws
                                    // ArgumentNullException, which lies outside the try blocks of
                                    // CallMethod and CreateInstance and so escapes them unwrapped.
                                    var varCheck = _clrObjectList[(int)args[i].GetObject(typeof(int))];
                                    if (varCheck.GetType() == methodParamType ||
                                        (varCheck.GetType().IsSubclassOf(methodParamType)) ||
                                        methodParamType.IsAssignableFrom(varCheck.GetType()) ||
                                        varCheck.GetType() == typeof(MarshalByRefObject))
                                    {
                                        argsCorrect++;
                                    }
                                    else
                                    {
                                        argsWrong++;
                                    }
                                }
                                catch (KeyNotFoundException)
                                {
                                    throw new ArgumentNullException();
                                }
                                break;

                            case MbParamType.Array:
                                // An Array kind must really be an ArrayArg; its member kind is
                                // checked with the array flag set and ByRef ignored.
                                if (args[i] is ArrayArg arrArg)
                                {
                                    if (Arg.ParamTypeMatchesTypeString(arrArg.MemberParamType, true, false, methodParamType))
                                    {
                                        // structs could potentially lead to ambiguous calls
                                        if (arrArg.MemberParamType == MbParamType.Struct)
                                        {
                                            argsMaybe++;
                                        }
                                        else
                                        {
                                            argsCorrect++;
                                        }
                                    }
                                    else
                                    {
                                        argsWrong++;
                                    }
                                }
                                else
                                {
                                    argsWrong++;
                                }
                                break;
                            case MbParamType.Struct:
                                // structs could potentially lead to ambiguous calls
                                if (Arg.ParamTypeMatchesTypeString(args[i].ParamType, false, args[i].ByRef, methodParamType))
                                {
                                    // A matching Struct Arg is only ever a Maybe, so CallMethod
                                    // picks such an overload only when no exact overload exists
                                    // and no second Maybe is found.
                                    argsMaybe++;
                                }
                                else
                                {
                                    argsWrong++;
                                }
                                break;

                            default:
                                // Kinds not listed above never match any parameter.
                                argsWrong++;
                                break;
                        }
                    }
                } // loop
                if (argsWrong > 0)
                {
                    retVal = ParametersMatch.No;
                }
                else if (argsMaybe > 0)
                {
                    retVal = ParametersMatch.Maybe;
                }
                else
                {
                    retVal = ParametersMatch.Yes;
                }
            } // count mismatch
            return retVal;
        }

        /// <summary>
        /// Creates an array of objects from an <see cref="Arg"/>[] list
        /// </summary>
        /// <param name="args">The args.</param>
        /// <param name="pInfo">The parameter info from c# reflection.</param>
        /// <returns>Array of objects corresponding to the Arg list passed in</returns>
        /// <exception cref="System.ArgumentNullException"></exception>
        private object[] GetObjectArray(IList<Arg> args, ParameterInfo[] pInfo)
        {
            // Returns null, not an empty array, for null or empty args; MethodInfo.Invoke and
            // Activator.CreateInstance both accept null for a parameterless member.
            object[] objs = null;
            if (args != null)
            {
                if (args.Count > 0)
                {
                    ArrayList objList = new ArrayList();
                    // pInfo is indexed by each Arg's position, which relies on the callers having
                    // chosen a member whose parameter count equals args.Count.
                    for (int i = 0; i < args.Count; i++)
                    {
                        // the parameter that is contained by the method that the call is trying to invoke
                        var methodParamType = pInfo[i].ParameterType;

                        // .net primitive nullable types are allowed, so if the param type is one of them then use
                        // the .net primitive underlying type as the param type instead.
                        Type PrimitiveType;
                        if (methodParamType.IsNullable(out PrimitiveType))
                        {
                            methodParamType = PrimitiveType;
                        }

                        Arg arg = args[i];
                        object val;
                        if (arg is StructArg)
                        {
                            // StructArg and ArrayArg values are converted from new instances built
                            // by their copy constructors, not from the Args passed in.
                            var structArg = new StructArg((StructArg)arg);
                            val = structArg.GetObject(methodParamType);
                        }
                        else if (arg is ArrayArg)
                        {
                            var arrayArg = new ArrayArg((ArrayArg)arg);
                            val = arrayArg.GetObject(methodParamType);
                        }
                        else
                        {
                            // An object ID is resolved to the registered object only for a
                            // non-primitive parameter; for a primitive parameter, a This or RefPtr
                            // Arg falls through to the conversions below.
                            if ((methodParamType.IsPrimitive == false) &&
                                ((arg.ParamType == MbParamType.This) || (arg.ParamType == MbParamType.RefPtr)))
                            {
                                try
                                {
                                    val = _clrObjectList[(int)arg.GetObject(typeof(int))];
                                }
                                catch (KeyNotFoundException)
                                {
                                    // An unknown ID becomes ArgumentNullException, which callers
                                    // wrap as MiInvalidArgumentException.
                                    throw new ArgumentNullException();
                                }
                            }
                            else
                            {
                                if (methodParamType.IsEnum && arg.ParamType == MbParamType.Integer)
                                {
                                    // Enum.ToObject turns the value from GetObject into a boxed
                                    // enum of the parameter type, so Invoke receives the enum
                                    // rather than a bare integer.
                                    val = Enum.ToObject(methodParamType, arg.GetObject(methodParamType));
                                }
                                else if (methodParamType.FullName == "System.UIntPtr" || methodParamType.FullName == "System.UIntPtr&")
                                {
                                    // variant will return an IntPtr, we need to convert it to an UIntPtr
                                    val = IntPtrConversion.GetUIntPtr((IntPtr)arg.GetObject(methodParamType));
                                }
                                else
                                {
                                    // All remaining cases, including a nullable parameter already
                                    // unwrapped to its underlying type above, are converted by the
                                    // Arg itself.
                                    val = arg.GetObject(methodParamType);
                                }
                            }
                        }
                        // Values are appended in Arg order, so objs[i] corresponds to args[i],
                        // which RefreshByRefArgs relies on.
                        objList.Add(val);
                    }
                    objs = objList.ToArray();
                }
            }
            return objs;
        }

        /// <summary>Updates the by-ref arguments with the values of the native objects.</summary>
        /// <param name="args">The arguments.</param>
        /// <param name="objs">The native objects.</param>
        private void RefreshByRefArgs(IList<Arg> args, IList<object> objs)
        {
            // Values are copied back only for Args marked ByRef, and index i pairs each Arg with
            // the slot that Invoke updated in objs.
            if ((args != null) && (objs != null))
            {
                for (int i = 0; i < args.Count; i++)
                {
                    if (args[i].ByRef)
                    {
                        if (args[i] is SimpleArg)
                        {
                            // return object or array
                            SimpleArg pSA = (args[i] as SimpleArg);
                            if (pSA != null)
                            {
                                // The SimpleArg receives the raw updated object, so a ByRef This
                                // or RefPtr Arg gets the object itself, not an ID.
                                pSA.Data = objs[i];
                            }
                        }
                        else if (args[i] is ArrayArg)
                        {
                            ArrayArg pAG = (args[i] as ArrayArg);
                            if (pAG != null)
                            {
                                // A null member list leaves the ArrayArg unchanged.
                                var members = pAG.Members;
                                if (members != null)
                                {
                                    // Members are copied by position up to the shorter of the
                                    // script array's length and the returned array's length.
                                    int l = members.Length;
                                    // Example: a script array of 5 members and a returned array of
                                    // 3 give l = 3, so members 3 and 4 keep their old values.
                                    if (objs[i] is Array returnedArray) l = Math.Min(l, returnedArray.Length);
                                    // return array members
                                    if (l > 0)
                                    {
                                        // For the Logical, SmallInt, Integer, LargeInt, Float and
                                        // String kinds, the returned array must be exactly bool[],
                                        // short[], int[], long[], double[] or string[]; otherwise
                                        // the as-cast yields null and nothing is copied. Member
                                        // kinds without a case, such as Struct, are never written
                                        // back.
                                        switch (pAG.MemberParamType)
                                        {
                                            case MbParamType.Logical:
                                                {
                                                    var objAL = objs[i] as Boolean[];
                                                    if (objAL != null)
                                                    {
                                                        for (var j = 0; j < l; j++)
                                                        {
                                                            // Members that are not SimpleArg are skipped one by
                                                            // one, while the others are still updated.
                                                            SimpleArg sa = (members[j] as SimpleArg);
                                                            if (sa != null)
                                                            {
                                                                sa.Data = objAL[j];
                                                            }
                                                        }
                                                    }
                                                    break;
                                                }
                                            case MbParamType.SmallInt:
                                                {
                                                    var objAS = objs[i] as Int16[];
                                                    if (objAS != null)
                                                    {
                                                        for (var j = 0; j < l; j++)
                                                        {
                                                            SimpleArg sa = (members[j] as SimpleArg);
                                                            if (sa != null)
                                                            {
                                                                sa.Data = objAS[j];
                                                            }
                                                        }
                                                    }
                                                    break;
                                                }
                                            case MbParamType.Integer:
                                                {
                                                    var objAI = objs[i] as Int32[];
                                                    if (objAI != null)
                                                    {
                                                        for (var j = 0; j < l; j++)
                                                        {
                                                            SimpleArg sa = (members[j] as SimpleArg);
                                                            if (sa != null)
                                                            {
                                                                sa.Data = objAI[j];
                                                            }
                                                        }
                                                    }
                                                    break;
                                                }
                                            case MbParamType.LargeInt:
                                                {
                                                    var objAL = objs[i] as Int64[];
                                                    if (objAL != null)
                                                    {
                                                        for (var j = 0; j < l; j++)
                                                        {
                                                            SimpleArg sa = (members[j] as SimpleArg);
                                                            if (sa != null)
                                                            {
                                                                sa.Data = objAL[j];
                                                            }
                                                        }
                                                    }
                                                    break;
                                                }
                                            case MbParamType.IntPtr:
                                                {
                                                    var objAP = objs[i] as Object[];
                                                    if (objAP != null)
                                                    {
                                                        for (var j = 0; j < l; j++)
                                                        {
                                                            SimpleArg sa = (members[j] as SimpleArg);
                                                            if (sa != null)
                                                            {
                                                                if (objs[i].GetType().FullName == "System.UIntPtr[]")
                                                                {
                                                                    sa.Data = (UIntPtr)objAP[j];
                                                                }
                                                                else
                                                                {
                                                                    sa.Data = (IntPtr)objAP[j];
                                                                }
                                                            }
                                                        }
                                                    }
                                                    break;
                                                }
                                            case MbParamType.Float:
                                                {
                                                    // Float members expect double[]; a returned float[]
                                                    // is not copied.
                                                    var objAF = objs[i] as Double[];
                                                    if (objAF != null)
                                                    {
                                                        for (var j = 0; j < l; j++)
                                                        {
                                                            SimpleArg sa = (members[j] as SimpleArg);
                                                            if (sa != null)
                                                            {
                                                                sa.Data = objAF[j];
                                                            }
                                                        }
                                                    }
                                                    break;
                                                }
                                            case MbParamType.String:
                                            case MbParamType.StringFixed:
                                                {
                                                    var objAS = objs[i] as String[];
                                                    if (objAS != null)
                                                    {
                                                        for (var j = 0; j < l; j++)
                                                        {
                                                            SimpleArg sa = (members[j] as SimpleArg);
                                                            if (sa != null)
                                                            {
                                                                sa.Data = objAS[j];
                                                            }
                                                        }
                                                    }
                                                    break;
                                                }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
