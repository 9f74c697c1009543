// Stand-in for the window controller (Kirurobo's UniWindowController). No native window is here:
// it keeps the window's state for the start to show, and takes the monitor count from the
// MONITOR_COUNT environment variable, 1 where unset.
using System;
using UnityEngine;

namespace Kirurobo
{
    public class UniWindowController : MonoBehaviour
    {
        public bool isTransparent { get; set; }

        public bool isTopmost { get; set; }

        public bool shouldFitMonitor { get; set; }

        public bool isHitTestEnabled { get; set; }

        public HitTestType hitTestType { get; set; }

        public float opacityThreshold { get; set; }

        public int monitorToFit { get; set; }

        public static int GetMonitorCount()
        {
            return int.TryParse(Environment.GetEnvironmentVariable("MONITOR_COUNT"), out int count) ? count : 1;
        }

        public enum HitTestType
        {
            None,
            Opacity,
            Raycast
        }
    }
}
