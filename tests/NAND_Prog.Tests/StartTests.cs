/*
 * Tests for the NAND programmer that share one ProgramFixture through the "Program" collection and
 * run in name order. J01 checks the startup log, the window title and a quick read with no chip.
 * The R tests check the bytes built for command, address and data steps at x8 and x16, an
 * operation signature reached by reflection, and page stepping at the ends of a chip. Order
 * matters: J01 must run before R04 calls EnsureChip, because the loaded chip stays in the shared
 * program.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;
using Xunit.Abstractions;
using Xunit.Sdk;

namespace NAND_Prog.Tests
{
    /// <summary>Runs the tests in the order of their names: J01 sees the program before any chip is loaded.</summary>
    public class ByNameOrderer : ITestCaseOrderer
    {
        public IEnumerable<TTestCase> OrderTestCases<TTestCase>(IEnumerable<TTestCase> testCases) where TTestCase : ITestCase
        {
            // Ordinal comparison sorts by character code, so every "J.." name comes before every
            // "R.." name, since J is below R.
            return testCases.OrderBy(x => x.TestMethod.Method.Name, StringComparer.Ordinal);
        }
    }

    [Collection("Program")]
    [TestCaseOrderer("NAND_Prog.Tests.ByNameOrderer", "NAND_Prog.Tests")]
    public partial class ProgramTests
    {
        private readonly ProgramFixture _program;

        /// <summary>
        /// xUnit passes in the collection's single fixture, so state left by one test, such as a
        /// loaded chip, is seen by the tests after it.
        /// </summary>
        public ProgramTests(ProgramFixture program)
        {
            _program = program;
        }

        [Fact]
        public void J01_StartsWithTheAdapterConnectedAndNoChip()
        {
            Assert.Contains("EvnoLio NAND-Flash adapter (simulated) - connected", _program.Log);
            Assert.Equal("EvnoLio", _program.Ui(() => _program.Form.Text));

            // With no chip loaded, quick read all is expected to report that no chip is selected.
            string log = _program.Click(_program.Form.quickReadAll_button, "Operation canceled");
            Assert.Contains("No chip selected", log);
            new NANDProgDevice().Dispose();
        }

        [Fact]
        public void R01_CommandAndAddressBuffersForX8AndX16()
        {
            var command = new CommandMG { numberOfCycles = 1, command = 0x70, width = Organization.x8 };
            Assert.Equal(new byte[] { 0x70 }, command.SendData());
            // At x16 each cycle takes two bytes, the value and then a zero, so one command cycle
            // counts as 2.
            command.width = Organization.x16;
            Assert.Equal(new byte[] { 0x70, 0x00 }, command.SendData());
            Assert.Equal(2, command.GetNumberOfCycles());

            // Address bytes are sent low byte first, one per cycle; at x16 each is padded with a
            // zero, giving 10 bytes.
            var address = new AddressMG { numberOfCycles = 5, address = 0x0403020100UL, width = Organization.x8 };
            Assert.Equal(new byte[] { 0x00, 0x01, 0x02, 0x03, 0x04 }, address.SendData());
            address.width = Organization.x16;
            Assert.Equal(new byte[] { 0x00, 0, 0x01, 0, 0x02, 0, 0x03, 0, 0x04, 0 }, address.SendData());
        }

        [Fact]
        public void R02_DataBufferOfARegisterForX16()
        {
            byte[] register = { 0x2C, 0x73 };
            var data = new DataMG { direction = Direction.Out, numberOfCycles = 2, width = Organization.x16 };
            // The register array is bound to the step, so received data is written straight into
            // it.
            data.SetDataPlace(register);
            Assert.Equal(new byte[] { 0x2C, 0, 0x73, 0 }, data.SendData());
            Assert.Equal(4, data.GetNumberOfCycles());

            data.direction = Direction.In;
            Assert.Null(data.SendData());
            // At x16 only the first byte of each pair is kept, which turns the register into 0xAA,
            // 0xBB.
            data.ReceiveData(new byte[] { 0xAA, 0x00, 0xBB, 0x00 });
            Assert.Equal(new byte[] { 0xAA, 0xBB }, register);

            // An incoming 2112-cycle page read keeps its count of 2112 at x16, unlike the 2-byte
            // register above.
            var pageData = new DataMG { direction = Direction.In, numberOfCycles = 2112, width = Organization.x16 };
            Assert.Equal(2112, pageData.GetNumberOfCycles());
        }

        [Fact]
        public void R03_OperationSignatureAndItsSizeLimit()
        {
            var register = new Register { parent = new LUN { id = 1 } };
            // OperationSignature is non-public, so reflection is used, and its exceptions arrive
            // wrapped in TargetInvocationException.
            MethodInfo signature = typeof(ConfigMG).GetMethod("OperationSignature", BindingFlags.NonPublic | BindingFlags.Instance);
            var steps = new List<BufMG>
            {
                new CommandMG { numberOfCycles = 1, command = 0x00 },
                new AddressMG { numberOfCycles = 5 },
                new DataMG { direction = Direction.Out, numberOfCycles = 2112 },
                new DataMG { direction = Direction.In, numberOfCycles = 1 }
            };
            byte[] bytes = (byte[])signature.Invoke(register.confMG, new object[] { steps });
            // Each step ends with its cycle count high byte first, so 2112 appears as 0x08, 0x40
            // and 5 appears as 0, 5.
            Assert.Equal(new byte[] { 0, 1, 0x80, 0, 1, 0x40, 0, 5, 0x00, 0x08, 0x40, 0x20, 0, 1 }, bytes);

            var tooLong = Enumerable.Range(0, 21).Select(x => (BufMG)new CommandMG { numberOfCycles = 1 }).ToList();
            var error = Assert.Throws<TargetInvocationException>(() => signature.Invoke(register.confMG, new object[] { tooLong }));
            Assert.Contains("exceeds the maximum", error.InnerException.Message);
            // Twenty steps is the largest list that is accepted, while 21 steps throws.
            signature.Invoke(register.confMG, new object[] { tooLong.Take(20).ToList() });
        }

        [Fact]
        public void R04_NextAndPreviousPageStopAtTheEndsOfTheChip()
        {
            // This loads a chip into the shared program, so it must run after J01.
            Chip chip = _program.EnsureChip();
            MemoryArea memory = chip.Lun(0).MemoryArea(0);
            Page first = memory.Block(0).Page(0);
            // The test expects 64 blocks of 64 pages in the first memory area.
            Page last = memory.Block(63).Page(63);

            // A null page means "start from the end": NextPage(null) gives the first page, and
            // PreviousPage(null) gives the last page.
            Assert.Same(first, chip.NextPage(null));
            Assert.Same(memory.Block(1).Page(0), chip.NextPage(memory.Block(0).Page(63)));
            Assert.Throws<ArgumentOutOfRangeException>(() => chip.NextPage(last));

            Assert.Same(last, chip.PreviousPage(null));
            Assert.Same(memory.Block(0).Page(63), chip.PreviousPage(memory.Block(1).Page(0)));
            Assert.Throws<ArgumentOutOfRangeException>(() => chip.PreviousPage(first));

            // The comparison operators order pages across a block boundary.
            Assert.True(memory.Block(1).Page(63) <= memory.Block(2).Page(0));
            Assert.True(memory.Block(2).Page(0) >= memory.Block(1).Page(63));
            Assert.Same(memory, chip.Find(typeof(MemoryArea), 0));
        }
    }
}
