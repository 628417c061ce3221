/*
 * Provides the remapper's page-data step as a pass-through.
 */
using NAND_Prog.NandProg;
using System.ComponentModel;

namespace NAND_Prog
{
    public partial class SlideBB : IRemapper
    {
        private BindingList<Block> _bbTable;

        public byte[] PageDataModify(Page page, byte[] data)
        {
            // The caller's own array comes back; the page is not consulted.
            return data;
        }
    }
}
