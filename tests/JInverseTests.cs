/*
 * Checks the guarded number types: values go in by implicit conversion and come out by cast, and a
 * JInt whose hidden field is changed fails its own check.
 */
using System.Reflection;
using UtilSys;
using Xunit;

public class JInverseTests
{
    [Fact]
    public void GuardedValuesReadBackWhatWasStored()
    {
        JInt nGold = 123456;
        nGold++;
        JFloat fRate = 0.75f;
        JShort sCount = (short)-42;
        JByte byLv = 200;
        Assert.Equal(123457, (int)nGold);
        Assert.Equal(0.75f, (float)fRate);
        Assert.Equal((short)-42, (short)sCount);
        Assert.Equal((byte)200, (byte)byLv);
        Assert.True(nGold == new JInt(123457));
    }

    [Fact]
    public void TamperedValueIsRefused()
    {
        // The JInt is boxed so that SetValue writes into the same copy that is unboxed next; on an
        // unboxed struct, reflection would change only a temporary copy.
        object boxed = new JInt(500);
        typeof(JInt).GetField("m_nOriValueEx", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(boxed, 12345);
        JInt nTampered = (JInt)boxed;
        Assert.False(nTampered.CheckSafeValue());
        // A failed check makes get() give -1 instead of any stored value.
        Assert.Equal(-1, nTampered.get());
    }
}
