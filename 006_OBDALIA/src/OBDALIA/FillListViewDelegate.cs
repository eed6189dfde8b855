/*
 * Declares a void delegate type taking two integers, iTask and iAdditionalInformation.
 */
namespace OBDALIA
{
    public delegate void FillListViewDelegate( int iTask, int iAdditionalInformation );
}
