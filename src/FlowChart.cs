/*
 * Named, ordered list of flow chart cells, each an instruction with a cycle count and an optional
 * value, built up through AddStep calls. The list is created empty in the constructor and exposed
 * directly by CellFlCh_list, so callers can also change it. An optional operation type decides
 * whether IsChackable reports true. AddressMG and CommandMG read cells in SetFrom: Value carries
 * the command byte or a fixed address, and NumberOfCycles the bus cycles.
 */
using System;
using System.Collections.Generic;

namespace NAND_Prog
{
    public class FlowChart
    {
        private OptionBox _optBox;
        private string _name;
        public OptionBox optBox
        {
            get
            {
                return _optBox;
            }

            set
            {
                _optBox = value;
            }
        }

        public string name
        {
            get
            {
                return _name;
            }
        }

        /// <summary>
        /// Read-only once built; the shorter constructors leave numberOfcycles at 0 and value null
        /// when they are not given.
        /// </summary>
        public struct CellFlCh
        {
            private FlCh_instr instruction;
            private int numberOfcycles;
            /// <summary>
            /// Null means no fixed value, and AddressMG then asks its ConfigMG for the owner's
            /// address.
            /// </summary>
            private object value;

            public FlCh_instr Instruction
            {
                get
                {
                    return instruction;
                }
            }
            public int NumberOfCycles
            {
                get
                {
                    return numberOfcycles;
                }
            }
            public object Value
            {
                get
                {
                    return value;
                }
            }

            public CellFlCh(FlCh_instr instruction, int numberOfcycles, object value)
            {
                this.instruction = instruction;
                this.numberOfcycles = numberOfcycles;
                this.value = value;
            }

            public CellFlCh(FlCh_instr instruction, int numberOfcycles)
            {
                this.instruction = instruction;
                this.numberOfcycles = numberOfcycles;
                value = null;
            }

            public CellFlCh(FlCh_instr instruction)
            {
                this.instruction = instruction;
                this.numberOfcycles = 0;
                this.value = null;
            }
        }

        private List<CellFlCh> flowChart;

        public List<CellFlCh> CellFlCh_list
        {
            get
            {
                return flowChart;
            }
        }

        private Version _version;

        public Version version
        {
            get
            {
                return _version;
            }
        }

        private Based _based;

        public Based based
        {
            get
            {
                return _based;
            }
        }

        /// <summary>
        /// Stays NotDefined unless the three-argument constructor sets it.
        /// </summary>
        private OperationType _type = OperationType.NotDefined;

        public FlowChart(string name, Based based)
        {
            _name= name;
            flowChart = new List<CellFlCh>();
            _based = based;
        }


        /// <summary>
        /// Runs the two-argument constructor first, so the list and based are set before the type.
        /// </summary>
        public FlowChart(string name, Based based, OperationType op_type): this(name,based)
        {
            _type = op_type;
        }


        /// <summary>
        /// Steps are appended in call order.
        /// </summary>
        public void AddStep
            (FlCh_instr instruction, int numberOfcycles, object value)
        {
            flowChart.Add(new CellFlCh(instruction, numberOfcycles, value));
        }

        public void AddStep
            (FlCh_instr instruction, int numberOfcycles)
        {
            flowChart.Add(new CellFlCh(instruction, numberOfcycles));
        }

        public void AddStep(FlCh_instr instruction)
        {
            flowChart.Add(new CellFlCh(instruction));
        }

        public OperationType GetTypeOperation()
        {
            return _type;
        }

        /// <summary>
        /// True only for Erase and Program; every other type, NotDefined included, gives false.
        /// </summary>
        public bool IsChackable()
        {
            if (_type == OperationType.Erase || _type == OperationType.Program)
                return true;

            return false;
        }
    }
}
