// SAMPLE custom remapper (stands for a remapper a user writes): a plug-in chosen on the Bad block tab with
// "custom remapper", exported as "Custom remapper". The data that falls on a bad block is written to the
// reserve blocks at the end of the chip instead, the last good block first.
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Linq;
using NAND_Prog;

[Export("Custom remapper", typeof(IRemapper))]
public class ReserveAreaRemapper : CustomBBadapter, IRemapper
{
    public const int ReserveBlocks = 8;

    // reserve block -> the bad block whose data it takes
    private readonly Dictionary<Block, Block> _remapTable = new Dictionary<Block, Block>();

    public override string Contacts()
    {
        return "stubs/CustomRemapper (sample)";
    }

    public override bool BBTableIsValid(List<Block> badBlocksTable)
    {
        int badReserveBlocks = badBlocksTable.Count(x => x.id >= Chip.memOrg.bloksPLUN - ReserveBlocks);
        return badBlocksTable.Count <= ReserveBlocks - badReserveBlocks;
    }

    public void ChangeCheckedBloks(BindingList<Block> badBlocksTable)
    {
        _remapTable.Clear();
        MemoryArea memory = Chip.instance.Lun(0).MemoryArea(0);
        int reserve = (int)Chip.memOrg.bloksPLUN - 1;
        foreach (Block bad in badBlocksTable)
        {
            while (memory.Block(reserve).badStatus)
                reserve--;
            Block target = memory.Block(reserve--);
            for (int i = 0; i < Chip.memOrg.pagesPB; i++)
                target.Page(i).check = bad.Page(i).check;
            bad.UnCheck();
            _remapTable[target] = bad;
        }
    }

    public Page ReMap(Page page)
    {
        Block bad;
        return _remapTable.TryGetValue((Block)page.parent, out bad) ? bad.Page(page.id) : page;
    }

    public byte[] PageDataModify(Page page, byte[] data)
    {
        return data;
    }
}
