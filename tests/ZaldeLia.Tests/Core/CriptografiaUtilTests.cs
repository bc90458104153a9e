/*
 * Checks that CriptografiaUtil turns an id into an unpadded string that decodes back to the same
 * id, and that an unrecognised string decodes to null.
 */
using ZaldeLia.Core.Utils;

namespace ZaldeLia.Tests.Core;

public class CriptografiaUtilTests
{
    [Fact]
    public void CodificarId_volta_ao_id_e_recusa_hash_invalido()
    {
        var a = CriptografiaUtil.CodificarId(42);
        var b = CriptografiaUtil.CodificarId(43);

        Assert.NotEqual(a, b);
        Assert.DoesNotContain('=', a);
        Assert.Equal(42, CriptografiaUtil.DecodificarId(a));
        Assert.Equal(43, CriptografiaUtil.DecodificarId(b));
        Assert.Null(CriptografiaUtil.DecodificarId("nao-e-um-id"));
    }
}
