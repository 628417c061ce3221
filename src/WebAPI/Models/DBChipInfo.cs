/*
 * Holds one chip description as exchanged with the web API: identity, author, NAND geometry per
 * page, block and LUN, address cycle counts, supply voltage and ECC bits. Source gets a fixed Uri
 * whenever an instance is created.
 */
using System;


namespace NAND_Prog.WebAPI.Models
{

    public class DBChipInfo
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Author { get; set; }
        public string chipID { get; set; }
        
        public string width { get; set; }
        public int bytesPP { get; set; }
        public int spareBytesPP { get; set; }
        public int pagesPB { get; set; }
        public int bloksPLUN { get; set; }
        public int LUNs { get; set;  }

        public int colAdrCycles { get; set; }
        public int rowAdrCycles { get; set; }

        public float vcc { get; set; }
        
        public int EccBits { get; set; }
        public Uri Source { get; set; } = new Uri("https://www.bla-bla.GitHub.com");
    }
}
