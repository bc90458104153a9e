/*
 * Supplies the current DateTime for a caller-given time zone id.
 */
using System;
namespace ZaldeLia.Negocio.Interface
{
    public interface IRelogioEmpresa
    {
        DateTime Agora(string timeZoneId);
    }
}
