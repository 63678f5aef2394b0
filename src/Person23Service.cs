using System.Collections.Generic;

/// <summary>
/// Winds taken out of the turn order (a seat that has won goes on in a blood game without it).
/// </summary>
public class Person23Service
{
    private static Person23Service _instance;

    public static Person23Service Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new Person23Service();
            }
            return _instance;
        }
    }

    public List<int> que_dirs = new List<int>();

    public void add_que_dir(int wind)
    {
        if (!que_dirs.Contains(wind))
            que_dirs.Add(wind);
    }

    public bool check_que_dir(int wind)
    {
        return que_dirs.Contains(wind);
    }
}
