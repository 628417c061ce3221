/*
 * Describes a chip before it is built. Plain fields hold identity and geometry, MEF fills the
 * imported operations, functions and extensions when a prototype is constructed, and fluent
 * helpers record dependency names. Operations(name) and the register list's Add(name) return the
 * owner or the new register so calls can chain, for example
 * registers.Add(name).Size(1).UseAsStatusRegister().
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;

namespace NAND_Prog
{
    /// <summary>
    /// Base for imported functions; both members return null unless a subclass overrides them.
    /// </summary>
    public class Function
    {
        public virtual Delegate GetImplementation() { return null; }
        public virtual Type ImplementaionType() { return null; }
    }

    /// <summary>
    /// A list of names whose Add hands back the owning prototype, which is what lets Operations
    /// calls chain.
    /// </summary>
    public class MyDependencyList<T> : List<string>
    {
        Prototype _owner;

        public MyDependencyList(Prototype owner)
        {
            this._owner = owner;
        }

        public Prototype Add(string dependency)
        {
            base.Add(dependency);
            return _owner;
        }
    }

    public  class ChipPrototype:Prototype
    {
        public string devManuf;
        public string name;
        public string chipID;

        // Memory organisation
        public Organization width;
        public int bytesPP;
        public UInt16 spareBytesPP;
        public UInt32 pagesPB;
        public UInt32 bloksPLUN;
        public byte LUNs;
        public byte colAdrCycles;
        public byte rowAdrCycles;

        public Vcc vcc;

        [ImportMany(typeof(Operation), AllowRecomposition = true)]
        public IEnumerable<Lazy<Operation, IChipPartMetadata>> all_operations;

        [ImportMany(typeof(Function), AllowRecomposition = true)]
        public IEnumerable<Lazy<Function, IChipPartMetadata>> all_methods;

        [ImportMany(typeof(ChipExtension), AllowRecomposition = true)]
        public IEnumerable<Lazy<ChipExtension, IChipPartMetadata>> all_extension;

        public string InitialInvalidBlock= "InitInvalidBlock_v1";

        public RegisterPrototype.MyList<RegisterPrototype> registers = new RegisterPrototype.MyList<RegisterPrototype>();

        public ChipPrototype() : base()
        {
            operations = new MyDependencyList<string>(this);
            // Composition runs inside the constructor, so ChipMaker.container must be ready before
            // any prototype is created.
            ChipMaker.container.ComposeParts(this);           
        }
       
        /// <summary>
        /// Hides Prototype.Operations so chaining keeps the ChipPrototype type. The cast holds
        /// because Add returns the owner given to the list in the constructor.
        /// </summary>
        public new ChipPrototype Operations(string operation)
        {
            return (ChipPrototype)operations.Add(operation);
        }
    }
    
    public class Prototype
    {
        public MyDependencyList<string> operations { get; set; }       
        public Prototype()
        {
            operations = new MyDependencyList<string>(this);            
        }

        public Prototype Operations(string operation)
        {
            return this;
        }
    }  

    public class RegisterPrototype : Prototype
    {
        public string name { get; private set; }
        public int size { get; private set; }

        public string nameofinterpreted_method { get; set; }        
        public Delegate interpreted_delegate { get; private set; }
        
        public bool ItStatusRegister { get; private set; }

        public RegisterPrototype() : base()
        {
            nameofinterpreted_method = string.Empty;
        }

        public RegisterPrototype UseAsStatusRegister()
        {
            ItStatusRegister = true;
            return this;
        }

        public RegisterPrototype Size(int size)
        {
            this.size = size;
            return this;
        }

        public new RegisterPrototype Operations(string operation)
        {
            return (RegisterPrototype)operations.Add(operation);
        }

        /// <summary>
        /// Stores only a method name; interpreted_delegate keeps its current value.
        /// </summary>
        public RegisterPrototype Interpretation(string nameOfmethod)
        {
            nameofinterpreted_method = nameOfmethod;
            return this;
        }

        /// <summary>
        /// Both delegate overloads write to interpreted_delegate, so whichever is called last wins.
        /// </summary>
        public RegisterPrototype Interpretation(Func<Register,string> _delegate)
        {            
            interpreted_delegate = _delegate;
            return this;
        }

        public RegisterPrototype Interpretation(Func< Operation,SRregister, VerifyResult> _delegate)
        {
            interpreted_delegate = _delegate;
            return this;
        }

        /// <summary>
        /// Creates a register with the given name, adds it and returns it, so the next fluent call
        /// configures that register.
        /// </summary>
        public class MyList<T> : List<RegisterPrototype>
        {
            public RegisterPrototype Add(string name)
            {
                RegisterPrototype f = new RegisterPrototype();
                f.name = name;
                base.Add(f);
                return f;                
            }
        }
    }
   
}
