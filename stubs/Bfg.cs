// Stand-in for the publisher's SDK (bfg: policy consent, cross-promotion "CCS" button, reporting).
// A plain stand-in: no real SDK, no policies, no button drawn; each call logs one line.
using System;
using UnityEngine;
using bfg;

namespace bfg
{
    public class bfgUtils
    {
        public enum bfgAnchorLocation { TopLeft, TopRight, BottomLeft, BottomRight }

        // Screen pixels, origin at the top-left corner, y growing downwards.
        public struct bfgRect
        {
            public float x, y, width, height;
            public bfgRect(float x, float y, float w, float h) { this.x = x; this.y = y; width = w; height = h; }
            public override string ToString() { return "(x " + x + ", y " + y + ", w " + width + ", h " + height + ")"; }
        }
    }
}

// The game reaches bfgManager and bfgGameReporting without a using of bfg.
public static class bfgManager
{
    static bool showingCcs;

    // There are no policies to show here, so completion is reported at once with none ("").
    public static void addPolicyListener(Action<string> willShow, Action<string> completed)
    {
        Debug.Log("bfgManager.addPolicyListener: no policies to show, completed with none");
        if (completed != null) completed("");
    }

    public static bool didAcceptPolicyControl(string policy)
    {
        Debug.Log("bfgManager.didAcceptPolicyControl(" + policy + ") = false");
        return false;
    }

    public static void setLimitEventAndDataUsage(bool limit)
    {
        Debug.Log("bfgManager.setLimitEventAndDataUsage(" + limit + ")");
    }

    // A square of side size * min(screen width, height) in the screen corner given by anchor;
    // buttonAnchor is only logged.
    public static bfgUtils.bfgRect createCcsButtonBounds(float size, bfgUtils.bfgAnchorLocation anchor, bfgUtils.bfgAnchorLocation buttonAnchor)
    {
        float side = size * Math.Min(Screen.width, Screen.height);
        bool right = anchor == bfgUtils.bfgAnchorLocation.TopRight || anchor == bfgUtils.bfgAnchorLocation.BottomRight;
        bool bottom = anchor == bfgUtils.bfgAnchorLocation.BottomLeft || anchor == bfgUtils.bfgAnchorLocation.BottomRight;
        bfgUtils.bfgRect r = new bfgUtils.bfgRect(right ? Screen.width - side : 0, bottom ? Screen.height - side : 0, side, side);
        Debug.Log("bfgManager.createCcsButtonBounds(" + size + ", " + anchor + ", " + buttonAnchor + ") = " + r);
        return r;
    }

    public static void showCcsButton(bfgUtils.bfgRect bounds, string location)
    {
        showingCcs = true;
        Debug.Log("bfgManager.showCcsButton " + bounds + " at " + location);
    }

    public static void hideCcsButton()
    {
        showingCcs = false;
        Debug.Log("bfgManager.hideCcsButton");
    }

    public static bool isShowingCcsButton()
    {
        Debug.Log("bfgManager.isShowingCcsButton = " + showingCcs);
        return showingCcs;
    }
}

public static class bfgGameReporting
{
    public static void logCustomPlacement(string placement)
    {
        Debug.Log("bfgGameReporting.logCustomPlacement(" + placement + ")");
    }

    public static void logRewardedVideoSeenWithProviderVideoLocation(string provider, string location)
    {
        Debug.Log("bfgGameReporting.logRewardedVideoSeenWithProviderVideoLocation(" + provider + ", " + location + ")");
    }
}
