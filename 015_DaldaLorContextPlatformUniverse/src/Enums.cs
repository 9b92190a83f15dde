using System;

namespace DaldaLor.ContextPlatform.Universe
{
    /// <summary>
    /// What the pointer or the touches are doing in the workspace.
    /// </summary>
    public enum InteractionState
    {
        None,
        LassoSelection,
        Minimap,
        MousePenPanZoom,
        MousePenThingMove,
        ThingSelected,
        ThingsSelected,
        TouchPanZoom,
        TouchThingMove
    }

    /// <summary>
    /// The kinds of highlight of the things in the workspace.
    /// </summary>
    [Flags]
    public enum HighlightTypes
    {
        None = 0,
        SearchResults = 1,
        SelectionResults = 2,
        Singular = 4,
        Space = 8,
        SpaceConnectivity = 16,
        HighlightSpace = 32,
        HighlightSpaceConnectivity = 64,
        Autocorrelation = 128,
        SpaceTimeline = 256,
        Locations = 512
    }

    /// <summary>
    /// The time the workspace shows: now, or the time chosen on the timeline.
    /// </summary>
    public enum SurfaceViews
    {
        Now,
        TotalRecall
    }

    /// <summary>
    /// The buttons of the panes of the sidebar.
    /// </summary>
    public enum PaneButtons
    {
        PinThing
    }

    public enum NavigationButtonKind
    {
        Back,
        Forward
    }

    public enum Emotions
    {
        Neutral,
        Smile,
        Sad
    }

    public enum TimeMachineInteractionState
    {
        None,
        Browsing
    }

    /// <summary>
    /// What the context panel shows of a thing.
    /// </summary>
    public enum InfoPanelMode
    {
        InfoPanel,
        Similar,
        Linked,
        Comments
    }
}
