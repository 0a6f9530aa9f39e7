/*
 * Binds a small view (a list row, a slot) to its elements; Init keeps the view. ItemIndexObj is a
 * row of a UIScroller, with its scroller and index.
 */
public class SmallViewObj
{
    public UIViewBase View;

    public virtual void Init(UIViewBase view)
    {
        View = view;
    }
}

public class ItemIndexObj : SmallViewObj
{
    public UIScroller Scroller;
    public int Index;
}
