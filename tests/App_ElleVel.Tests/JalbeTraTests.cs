using System;
using JalbeTra;
using Xunit;

namespace App_ElleVel.Tests
{
    public class JalbeTraTests
    {
        enum Labelled
        {
            [CustomDescription(Name = "Con etichetta")]
            WithLabel,
            Plain,
        }

        [Fact]
        public void EnumLabelsLeadToTheirMembersAndBack()
        {
            Assert.Equal(BillTypes.Tele, EnumHelper.GetValueFromDescription<BillTypes>("Teleriscaldamento"));
            Assert.Equal("Energia Elettrica", BillTypes.Energy.GetEnumDescription());
            // A member without a label is found by its name and describes itself as empty.
            Assert.Equal(Labelled.Plain, EnumHelper.GetValueFromDescription<Labelled>("Plain"));
            Assert.Equal(string.Empty, Labelled.Plain.GetEnumDescription());
            // A labelled member is not found by its own name, nor an unknown label at all.
            Assert.Throws<ArgumentException>(() => EnumHelper.GetValueFromDescription<Labelled>("WithLabel"));
            Assert.Throws<ArgumentException>(() => EnumHelper.GetValueFromDescription<BillTypes>("Acqua"));
        }

        [Fact]
        public void Sha1IsLowercaseHexOfTheUtf8Bytes()
        {
            Assert.Equal("a9993e364706816aba3e25717850c26c9cd0d89d", SHA1Util.SHA1HashStringForUTF8String("abc"));
            Assert.Equal(40, SHA1Util.SHA1HashStringForUTF8String("città").Length);
        }
    }
}
