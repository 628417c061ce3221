namespace NAND_Prog.Deployers
{
    /// <summary>
    /// Deployer of the data analysis; it takes part in no operation yet
    /// </summary>
    public class DataAnalizer : IEmploy
    {
        /// <summary>
        /// The class holds nothing, so there is nothing to release.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
