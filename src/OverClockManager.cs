/*
 * Runs an overclock gauge between 0 and 1 that drains each frame while Database.OverClockFlag is
 * on and refills through the static AddGauge. AddGauge only stores a pending amount. The next
 * Update applies it, clamps the gauge to 1 and sets OverClockGaugeFlag, which the button-down
 * handler needs before it can turn overclock on.
 */
using UnityEngine;
using UnityEngine.UI;

public class OverClockManager : MonoBehaviour
{
    private static OverClockManager instance = null;
    [SerializeField]
    private Image imgPanel;
    [SerializeField]
    private Image imgValue;
    [SerializeField]
    public float gaugeValue = 1;
    public float gaugeConsumtion = 0;
    public static bool addFlag = false;
    public static float addAmount = 0;

    public static OverClockManager Instance
    {
        get { return instance; }
        set { instance = value; }
    }

    void Start()
    {
        // Panel width grows by 0.05 per OverClock level from 0.5, so level 4 gives 0.7.
        imgPanel.rectTransform.localScale = new Vector3(0.5f + Database.OverClock * 0.05f, 1, 1);
        // The drain per frame shrinks as OverClock grows: OverClock 4 gives 10/4*0.003 = 0.0075,
        // which empties a full gauge in about 134 frames.
        gaugeConsumtion = 10f / Database.OverClock * 0.003f;
    }

    void Update()
    {
        SetGaugeValue();
        SetGauge();
    }

    void SetGaugeValue()
    {
        if (Database.OverClockFlag)
        {
            gaugeValue -= gaugeConsumtion;
            // An empty gauge clears both flags, so overclock stops and cannot restart until
            // AddGauge refills it.
            if (gaugeValue < 0)
            {
                gaugeValue = 0;
                Database.OverClockGaugeFlag = false;
                Database.OverClockFlag = false;
            }
        }

        if (addFlag)
        {
            gaugeValue += addAmount;
            if (gaugeValue > 1)
            {
                gaugeValue = 1;
            }
            Database.OverClockGaugeFlag = true;
            addFlag = false;
        }
    }

    void SetGauge()
    {
        imgValue.rectTransform.localScale = new Vector3(gaugeValue, 1, 1);
    }

    public void OnOverClockButtonDown()
    {
        Database.OverClockFlag = Database.OverClockGaugeFlag;
    }

    public void OnOverClockButtonUp()
    {
        Database.OverClockFlag = false;
    }

    public static void AddGauge(float amount)
    {
        // A second call before the next Update replaces the pending amount instead of adding to
        // it.
        addFlag = true;
        addAmount = amount;
    }
}
