// Fills a gap for its callers (SaveZ.LoadIn and the SaveZ examples): the period a saved record must fall in.
namespace DORTAVIA
{
    public enum DateRange
    {
        Today = 0,
        ThisWeek,
        ThisMonth,
        ThisYear
    }
}
