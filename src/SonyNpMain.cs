/*
 * Holds two Inspector-editable age-restriction values, 7 and 10 by default, a static instance
 * field, and a status enum whose values are fixed at 0 to 3.
 */
using System;
using UnityEngine;

public class SonyNpMain : MonoBehaviour
{
    [UnityEngine.SerializeField]
    private int m_AgeRestriction_EU = 7;
    [UnityEngine.SerializeField]
    private int m_AgeRestriction_US = 10;
    private bool m_isEUBuild;
    private Action _onCheckAvCompleted;
    public static SonyNpMain instance;
    private bool _retryScheduled;
    private bool _deleteScheduled;

    public enum NP_STATUS : int
    {
        OK = 0,
        NOT_CHECKED = 1,
        RESTRICTED = 2,
        OTHER = 3
    }
}
