namespace ALBEMEX.DirectWrite
{
}
