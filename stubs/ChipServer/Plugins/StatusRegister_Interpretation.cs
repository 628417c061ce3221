// Chip plug-in served by the chip-server stand-in (stubs/ChipServer), compiled against NAND_Prog.exe.
// The status register after a program or an erase: bit 0 set means the operation failed.
using System;
using System.ComponentModel.Composition;
using NAND_Prog;

[Export(typeof(Function))]
[ExportMetadata("Name", "StatusRegister_Interpretation")]
public class StatusRegister_Interpretation : Function
{
    public override Delegate GetImplementation()
    {
        return new Func<Operation, SRregister, VerifyResult>(Interpret);
    }

    public override Type ImplementaionType()
    {
        return typeof(Func<Operation, SRregister, VerifyResult>);
    }

    private static VerifyResult Interpret(Operation operation, SRregister register)
    {
        if (!(operation is AbstractProgramm || operation is AbstractErase))
            return VerifyResult.NoteUse;
        return (register.GetContent()[0] & 0x01) == 0 ? VerifyResult.Pass : VerifyResult.Fail;
    }
}
