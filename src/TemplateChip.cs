/*
 * Builds a chip description from a composed chip prototype. Creating the object first composes the
 * Dll helper, importing the prototype. It then copies the memory organization into the static
 * Chip.memOrg, which later bus steps read for their width, and gathers in chip_dep the names of
 * every operation and interpretation method the chip needs. Once the unresolved names are known,
 * UpdateDependency removes them from the prototype and only then fills operations and subParts
 * with instances. Calling it again appends the instances a second time.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;

namespace NAND_Prog
{
    public class TemplateChip
    {
        public string devManuf;
        public string name;
        public string chipID;
        public Vcc powerSuply;
        public List<string> chip_dep = new List<string>();
        public List<ChipPart> subParts = new List<ChipPart>();
        public List<Operation> operations = new List<Operation>();

        public class Dll
        {
            /// <summary>
            /// Filled by composition from ChipMaker.container under the contract name "Chip" when
            /// the Dll is constructed.
            /// </summary>
            [Import("Chip")] public ChipPrototype chip_prototype;

            public Dll()
            {
                AttributedModelServices.ComposeParts(ChipMaker.container, this);
            }
        }

        /// <summary>
        /// A field initializer, so composition runs before the constructor body reads
        /// chip_prototype.
        /// </summary>
        private Dll dll = new Dll();

        public TemplateChip()
        {
            try
            {
                // Writes shared static state: every BufMG created afterwards takes its width from
                // here.
                Chip.memOrg.width = dll.chip_prototype.width;
                Chip.memOrg.bytesPP = dll.chip_prototype.bytesPP;
                Chip.memOrg.spareBytesPP = dll.chip_prototype.spareBytesPP;
                Chip.memOrg.pagesPB = dll.chip_prototype.pagesPB;
                Chip.memOrg.bloksPLUN = dll.chip_prototype.bloksPLUN;
                Chip.memOrg.LUNs = dll.chip_prototype.LUNs;
                Chip.memOrg.colAdrCycles = dll.chip_prototype.colAdrCycles;
                Chip.memOrg.rowAdrCycles = dll.chip_prototype.rowAdrCycles;
                try
                {
                    // The default of 1 stays when the prototype has no public EccBits field or its
                    // value is not an int, because the resulting exception is swallowed.
                    Chip.memOrg.EccBits = 1;
                    Chip.memOrg.EccBits = (int) dll.chip_prototype.GetType().GetField("EccBits").GetValue(dll.chip_prototype);
                }
                catch
                {
                    //ignored
                }
                devManuf = dll.chip_prototype.devManuf;
                name = dll.chip_prototype.name;
                chipID = dll.chip_prototype.chipID;
                powerSuply = dll.chip_prototype.vcc;
                GetAllDependency();
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Records names only, in order: chip operations, then each register's operations and
        /// interpretation method, then InitialInvalidBlock; duplicates are kept.
        /// </summary>
        private void GetAllDependency()
        {
            chip_dep.AddRange(dll.chip_prototype.operations);

            foreach (RegisterPrototype reg_prot in dll.chip_prototype.registers)
            {
                chip_dep.AddRange(reg_prot.operations);

                if(reg_prot.nameofinterpreted_method != String.Empty)
                    chip_dep.Add(reg_prot.nameofinterpreted_method);
            }

            chip_dep.Add(dll.chip_prototype.InitialInvalidBlock);
        }


        public ChipPrototype GetChipPrototype()
        {
            return dll.chip_prototype;
        }

        private List<Operation> GetListOperations()
        {
            return CreateListOperations(dll.chip_prototype.operations);
        }

        /// <summary>
        /// Picks the exports whose metadata name is listed, in export order; an exception ends the
        /// scan early and returns what was collected so far.
        /// </summary>
        private List<Operation> CreateListOperations(List<string> nameOfOperations)
        {
            var ops = new List<Operation>();

            try
            {
                foreach (var op in dll.chip_prototype.all_operations)
                    if (nameOfOperations.Contains(op.Metadata.Name))
                        ops.Add(op.Value);
            }
            catch (Exception)
            {
            }

            return ops;
        }

        public List<ChipPart> GetRegisters()
        {
            return CreateRegistersList(dll.chip_prototype);
        }

        private List<ChipPart> CreateRegistersList(ChipPrototype chip_prototype)
        {
            var partsList = new List<ChipPart>();

            foreach (RegisterPrototype reg_prot in chip_prototype.registers)
            {
                Register reg;
                // Status registers get the SRregister type and its verifier delegate, others a
                // text interpreter; a delegate of another type makes the cast throw.
                if (reg_prot.ItStatusRegister)
                {
                    reg = new SRregister();
                    (reg as SRregister).Interpreted = (Func<Operation,SRregister,VerifyResult>) reg_prot.interpreted_delegate;
                }
                else
                {
                    reg = new Register();
                    reg.Interpreted = (Func<Register, string>) reg_prot.interpreted_delegate;
                }

                reg.name = reg_prot.name;
                reg.size = reg_prot.size;
                reg.operations.AddRange(CreateListOperations(reg_prot.operations));
                partsList.Add(reg);

                // A named method export then replaces the delegate according to its declared
                // implementation type; a verifier-type method on a non-status register gives a
                // null cast and throws.
                foreach (var reg_method in dll.chip_prototype.all_methods)
                {
                    if (reg_prot.nameofinterpreted_method.Equals(reg_method.Metadata.Name))
                    {
                        var interpretation = reg_method.Value;

                        if (interpretation.ImplementaionType() == typeof(Func<Register, string>))
                            reg.Interpreted = (Func<Register, string>) interpretation.GetImplementation();

                        if (interpretation.ImplementaionType() == typeof(Func<Operation, SRregister, VerifyResult>))
                            (reg as SRregister).Interpreted = (Func<Operation, SRregister, VerifyResult>) interpretation.GetImplementation();
                    }
                }
            }
            return partsList;
        }

        internal void UpdateDependency(List<string> no_resolve_dependency)
        {
            // List.Remove drops one match per call, so the loops repeat until every copy of the
            // name is gone; a matching interpretation method name is cleared to empty.
            foreach (string some_dep in no_resolve_dependency)
            {
                while (dll.chip_prototype.operations.Remove(some_dep)) ;

                foreach (RegisterPrototype reg_prot in dll.chip_prototype.registers)
                {
                    while (reg_prot.operations.Remove(some_dep)) ;

                    if (reg_prot.nameofinterpreted_method.Equals(some_dep))
                        reg_prot.nameofinterpreted_method = String.Empty;
                }
            }

            // Instances are created only after pruning, so unresolved operations are never looked
            // up.
            InstantiateDependency();
        }

        private void InstantiateDependency()
        {
            operations.AddRange(GetListOperations());
            subParts.AddRange(GetRegisters());
        }
    }
}
