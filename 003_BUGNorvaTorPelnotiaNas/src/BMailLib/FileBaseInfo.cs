namespace BUG.NorvaTor.Pelnotia.Nas.BMailLib
{
}
