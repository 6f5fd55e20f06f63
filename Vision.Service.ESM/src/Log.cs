/*
 * Declares an empty public Log class that holds no members.
 */
namespace Vision.Service.ESM
{
    public class Log
    {
    }
}
