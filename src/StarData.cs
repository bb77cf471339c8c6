/*
 * Serializable holder of five integer lists, one per difficulty name, each starting empty.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class StarData
{
    public List<int> Easy = new List<int>();
    public List<int> Normal = new List<int>();
    public List<int> Hard = new List<int>();
    public List<int> VeryHard = new List<int>();
    public List<int> Hell = new List<int>();

}
