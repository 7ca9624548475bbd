/*
 * One online index entry; LevelName forms the download file name.
 */
using UnityEngine;

public class OnlineLevelData
{
    public string LevelName;
    public string Creator;
}
