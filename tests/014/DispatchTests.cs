/*
 * Drives ProAppDomainManager.CallMethod against the small classes declared here. An object is made
 * by calling "Ctor_CreateInstance" with a This-typed result argument, which comes back holding an
 * integer id. Later calls pass that id as a This-typed target, and object results come back as ids
 * too. Arguments are SimpleArg, ArrayArg and StructArg values tagged with MbParamType, and the
 * tests expect the tag to pick among overloads. Failures should surface as the matching Mi
 * exception types, and created objects should be reachable by id through MInvoker._clrObjectList.
 */
using System;
using System.Linq;
using TeltaTro.MelsaNex.Interop;
using Xunit;

namespace Tests.Interop
{
    // Classes that MapBasic code reaches through ProAppDomainManager.CallMethod.
    public class Calc
    {
        /// <summary>
        /// Each overload returns its own label, so the text shows which one the argument's
        /// MbParamType selected.
        /// </summary>
        public string Kind(double d) => "Float " + d;
        public string Kind(int i) => "Integer " + i;
        public string Kind(string s) => "String " + s;
        public int Sum(int[] values) => values.Sum();
        /// <summary>
        /// A StructArg with Float members 3 and 4 is expected to arrive as a Vec, giving a length
        /// of 5.
        /// </summary>
        public double Length(Vec v) => Math.Sqrt(v.X * v.X + v.Y * v.Y);
        public Calc Self() => this;
        public void Fail() => throw new InvalidOperationException("boom");
        public event EventHandler Fired;
        public void Fire() => Fired?.Invoke(this, EventArgs.Empty);
        public int Heard;
        /// <summary>
        /// Matches the EventHandler signature, so it can be hooked to Fired by name; Heard counts
        /// the calls.
        /// </summary>
        public void OnFired(object sender, EventArgs e) => Heard++;
    }

    public class Vec
    {
        public Vec(double x, double y) { X = x; Y = y; }
        public double X, Y;
    }

    public interface ICustomFrameAddIn { }
    /// <summary>
    /// Has no members; the tests need only a type that implements the add-in interface.
    /// </summary>
    public class Frame : ICustomFrameAddIn { }

    public class Segment
    {
        public Segment(Vec end) { End = end; }
        public Segment(string name) { }
        public Vec End;
    }

    public class DispatchTests
    {
        const string Cls = "Tests.Interop.Calc";
        /// <summary>
        /// xunit builds a new instance of the class for each test, so each test starts with its own
        /// manager and id table.
        /// </summary>
        readonly ProAppDomainManager _m = new ProAppDomainManager();

        static SimpleArg A(MbParamType t, object v) => new SimpleArg { ParamType = t, Data = v };

        /// <summary>
        /// The result argument is typed This and there is no target, so the call constructs an
        /// object and its id is read back from Data.
        /// </summary>
        static int New(ProAppDomainManager m, string cls, string asm = "Tests")
        {
            var r = A(MbParamType.This, null);
            m.CallMethod(asm, cls, "Ctor_CreateInstance", null, r, null);
            return (int)r.Data;
        }

        /// <summary>
        /// Passes the id as a This-typed target and returns whatever CallMethod put into the result
        /// argument's Data.
        /// </summary>
        object Call(int id, string method, MbParamType ret, params Arg[] args)
        {
            var r = A(ret, null);
            _m.CallMethod("Tests", Cls, method, args, r, A(MbParamType.This, id));
            return r.Data;
        }

        [Fact]
        public void CallsPickTheOverloadByParamTypeAndReturnObjectsAsIds()
        {
            int id = New(_m, Cls);
            Assert.Equal("Float 2.5", Call(id, "Kind", MbParamType.String, A(MbParamType.Float, 2.5)));
            Assert.Equal("Integer 2", Call(id, "Kind", MbParamType.String, A(MbParamType.Integer, 2)));
            Assert.Equal("String x", Call(id, "Kind", MbParamType.String, A(MbParamType.String, "x")));
            var array = new ArrayArg { MemberParamType = MbParamType.Integer, Members = new Arg[] { A(MbParamType.Integer, 1), A(MbParamType.Integer, 5) } };
            Assert.Equal(6, Call(id, "Sum", MbParamType.Integer, array));
            var vec = new StructArg { Members = new Arg[] { A(MbParamType.Float, 3.0), A(MbParamType.Float, 4.0) } };
            Assert.Equal(5.0, Call(id, "Length", MbParamType.Float, vec));
            // Self returns its target, so the result id equals the one passed in.
            Assert.Equal(id, Call(id, "Self", MbParamType.This));

            // Generic classes are named in their text form.
            const string list = "System.Collections.Generic.List`1[[System.String]]";
            var listId = A(MbParamType.This, New(_m, list, "mscorlib"));
            // Add returns nothing, so no result argument is given.
            _m.CallMethod("mscorlib", list, "Add", new Arg[] { A(MbParamType.String, "a") }, null, listId);
            var count = A(MbParamType.Integer, null);
            _m.CallMethod("mscorlib", list, "get_Count", null, count, listId);
            Assert.Equal(1, count.Data);
        }

        [Fact]
        public void EventHandlersAreAddedAndRemoved()
        {
            int source = New(_m, Cls), listener = New(_m, Cls);
            // Event name, listener id and handler name; the same array serves both to add and to
            // remove.
            var args = new Arg[] { A(MbParamType.String, "Fired"), A(MbParamType.This, listener), A(MbParamType.String, "OnFired") };
            _m.CallMethod("Tests", Cls, "F_GenAddEventHandler", args, null, A(MbParamType.This, source));
            Call(source, "Fire", MbParamType.Integer);
            _m.CallMethod("Tests", Cls, "F_GenRemoveEventHandler", args, null, A(MbParamType.This, source));
            Call(source, "Fire", MbParamType.Integer);
            // One call heard out of two fires shows the handler was attached and then detached.
            Assert.Equal(1, ((Calc)_m.MInvoker._clrObjectList[listener]).Heard);
        }

        [Fact]
        public void FailuresRaiseTheMatchingExceptions()
        {
            int id = New(_m, Cls);
            // An unknown assembly, class or method each gets its own exception, and a Logical
            // argument matches no Kind overload. A member "x" in an Integer array is an invalid
            // argument, and an id with no object is an invalid target. An exception inside the
            // called method comes back as MiUserException carrying its message.
            Assert.Throws<MiAssemblyLoadException>(() => New(_m, Cls, "NoSuchAssembly"));
            Assert.Throws<MiClassNotFoundException>(() => New(_m, "Tests.Interop.NoSuchClass"));
            Assert.Throws<MiMethodNotFoundException>(() => Call(id, "NoSuchMethod", MbParamType.Integer));
            Assert.Throws<MiMethodNotFoundException>(() => Call(id, "Kind", MbParamType.String, A(MbParamType.Logical, true)));
            var bad = new ArrayArg { MemberParamType = MbParamType.Integer, Members = new Arg[] { A(MbParamType.Integer, "x") } };
            Assert.Throws<MiInvalidArgumentException>(() => Call(id, "Sum", MbParamType.Integer, bad));
            Assert.Throws<MiInvalidTargetException>(() => Call(-5, "Fire", MbParamType.Integer));
            Assert.Contains("boom", Assert.Throws<MiUserException>(() => Call(id, "Fail", MbParamType.Integer)).Message);

            // Only one custom frame add-in per domain, until the host destroys it.
            var m = new ProAppDomainManager { IsNewUx = true };
            int frame = New(m, "Tests.Interop.Frame");
            Assert.Throws<MiUserException>(() => New(m, "Tests.Interop.Frame"));
            m.DestroyObjectInstance(frame);
            New(m, "Tests.Interop.Frame");
        }

        [Fact]
        public void ConstructionFindsTheFrameAddInNestedGenericsAndStructConstructors()
        {
            // Other objects made before the custom frame add-in do not count as the add-in.
            var m = new ProAppDomainManager { IsNewUx = true };
            New(m, Cls);
            int frame = New(m, "Tests.Interop.Frame");
            // Calc is created first, so the expected index is the frame's id, not simply the first
            // object made.
            Assert.Equal(frame, m.GetAddInObjectInstanceIndex());

            // A generic argument that is itself generic, over a type of the add-in's assembly.
            const string dict = "System.Collections.Generic.Dictionary`2[[System.String, mscorlib],[System.Collections.Generic.List`1[[Tests.Interop.Vec, Tests]], mscorlib]]";
            var dictId = A(MbParamType.This, New(_m, dict));
            var count = A(MbParamType.Integer, null);
            _m.CallMethod("Tests", dict, "get_Count", null, count, dictId);
            Assert.Equal(0, count.Data);

            // A constructor taking a struct matches even when a later constructor does not.
            var r = A(MbParamType.This, null);
            var end = new StructArg { Members = new Arg[] { A(MbParamType.Float, 3.0), A(MbParamType.Float, 4.0) } };
            _m.CallMethod("Tests", "Tests.Interop.Segment", "Ctor_CreateInstance", new Arg[] { end }, r, null);
            // An End.Y of 4.0 shows the struct's members reached the Vec given to the chosen
            // constructor.
            Assert.Equal(4.0, ((Segment)_m.MInvoker._clrObjectList[(int)r.Data]).End.Y);
        }
    }
}
