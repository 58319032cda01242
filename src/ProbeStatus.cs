/*
 * Probe states stored as integer codes, where 0 is desconocido.
 */
namespace ZalleBex
{
    public enum ProbeStatus
    {
        desconocido=0,
        Normal =1,
        High =2, 
        Low =3,
        Fault=4
    }
}
