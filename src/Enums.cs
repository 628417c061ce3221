namespace NAND_Prog
{
    /// <summary>
    /// The values start at 1, so default(Organization), which is 0, is neither width.
    /// </summary>
    public enum Organization : byte
    {
        x8 = 1,
        x16 = 2
    }

    public enum Vcc
    {
        v3_3,
        v1_8
    }

    public enum Direction
    {
        In,
        Out
    }

    public enum VerifyResult
    {
        Pass,
        Fail,
        NoteUse
    }

    public enum blockState
    {
        Good,
        Bad
    }

    public enum bbRemaper
    {
        skip,
        slice,
        custom
    }

    public enum LoginResult
    {
        Ok,
        Error
    }

    public enum OperationType
    {
        /// <summary>
        /// First value, so default(OperationType) is NotDefined.
        /// </summary>
        NotDefined,
        Program,
        Erase
    }

    /// <summary>
    /// The instruction of a flow chart step (as the Instruction classes)
    /// </summary>
    public enum FlCh_instr
    {
        WriteCommand,
        WriteAddress,
        WriteData,
        ReadData
    }

    /// <summary>
    /// The chip part a flow chart is based on
    /// </summary>
    public enum Based
    {
        Chip,
        LUN,
        MemoryArea,
        Block,
        Page,
        Register
    }
}
