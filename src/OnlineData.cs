/*
 * Root of the online index JSON, holding its Levels array of entries.
 */
using System.Collections.Generic;

public class OnlineData
{
    public List<OnlineLevelData> Levels;
}
