/*
 * Keeps an undo history of game snapshots in a lazily created singleton. Each snapshot is stored
 * under a step counter that grows with every AddUpdate. Back walks that history last-in first-out
 * and removes each snapshot it returns, while Get_Previous_Ting only reads it. Clear empties the
 * map and resets the counter together, so the keys and the counter stay in step.
 */
using System.Collections.Generic;
using UnityEngine;

public class BackManager 
{
    private static BackManager _instance;

    public static BackManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new BackManager();
            }
            return _instance;
        }
    }
    /// <summary>
    /// Key that the next AddUpdate will use. While only AddUpdate, Back and Clear change the map,
    /// it equals Get_Step_Cnt.
    /// </summary>
    private int step = 0;
    private Dictionary<int, Memento> historyMap = new Dictionary<int, Memento>();
    
    public class TBackData
    {
        public int[] data;
        public int data_cnt;
    }
    public class TDataSet
    {
        public TBackData[] back_data;
        public int data_set_cnt;     
    }

    public class Memento
    {
        public int state;
        public TDataSet t_data_set;
        public int cur_player;
        public int cur_pos;
        public int hu_flag;
        public int ting_flag;
        public int ting_cnt;
        public int[] ting_card;
    };

    public void AddUpdate(Memento t_memento)
    {
        // Post-increment: the first snapshot is stored under key 0 and step becomes 1. Back
        // removes the key it steps back to, so a later AddUpdate can reuse that key without
        // Dictionary.Add rejecting it as a duplicate.
        historyMap.Add(step++, t_memento);
    }
    public Memento Back()
    {
        if( step <= 0 )
        {
            return null;
        }
        // Example: after three AddUpdate calls step is 3. Back lowers it to 2, then removes and
        // returns the snapshot stored under key 2.
        step --;
        Memento t_memento;
        if(historyMap.TryGetValue(step, out t_memento ))
        {
            historyMap.Remove(step);
            return t_memento;
        }
        else
        {
            return null;
        }
       
    }
    public int Get_Step_Cnt()
    {
        return historyMap.Count;
    }
    public void Clear()
    {
        historyMap.Clear();
        step = 0;
    }
    public int Get_Cur_Step()
    {
        return step;
    }
    /// <summary>
    /// Scans from the newest memento back to key 0. It stops at the newest memento for the player
    /// and returns 0 if that one has no ting cards. The ting array
    /// must hold ting_cnt entries.
    /// </summary>
    public int Get_Previous_Ting(int t_player, int[] ting)
    {
        int test_step = step - 1;
        int i, j;
        Memento t_memento;
        int ret = 0;
        for (i = test_step; i >= 0; i--)
        {
            if (historyMap.TryGetValue(i, out t_memento))
            {
                if (t_memento.cur_player == t_player )
                {
                    if( t_memento.ting_cnt > 0 )
                    {
                        for(j = 0; j < t_memento.ting_cnt; j ++ )
                        {
                            ting[j] = t_memento.ting_card[j];
                        }
                        ret = t_memento.ting_cnt;
                    }                    
                    break;
                }
             }
        }
        return ret;
    }
};
