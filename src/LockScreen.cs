/*
 * Singleton whose lock state is just the enabled flag of the BoxCollider on the object tagged
 * "locker". lockAll and unlockAll toggle that collider, and isLocking reads it.
 */
using UnityEngine;

public class LockScreen
{
    private static LockScreen ls = new LockScreen();
    private GameObject locker;

    private LockScreen()
    {
        // Runs once, when the static instance is created. If no tagged object is found, locker
        // stays null: both lock methods do nothing and isLocking returns false.
        locker = GameObject.FindGameObjectWithTag("locker");
    }

    public static LockScreen getInstance()
    {
        return ls;
    }

    public void lockAll()
    {
        if (locker != null)
        {
            locker.GetComponent<BoxCollider>().enabled = true;
        }
    }

    public void unlockAll()
    {
        if (locker != null)
        {
            locker.GetComponent<BoxCollider>().enabled = false;
        }
    }

    public bool isLocking()
    {
        if (locker != null && locker.GetComponent<BoxCollider>().enabled)
        {
            return true;
        }
        else
            return false;
    }


}
