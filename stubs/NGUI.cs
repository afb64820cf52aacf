// Stand-in for NGUI, the game's UI kit: labels, sprites, sliders, grids and tweens.
// Nothing is drawn; a tween brings its object to the value at once.
using System.Linq;
using UnityEngine;

public class UILabel : MonoBehaviour
{
    public string text = "";
}

public class UISprite : MonoBehaviour
{
    public string spriteName = "";
}

// Sends functionName to eventReceiver on start and on each change of its value, as the kit's slider does.
public class UISlider : MonoBehaviour
{
    public GameObject eventReceiver;
    public string functionName;
    float value = 1;

    public float sliderValue
    {
        get { return value; }
        set
        {
            float clamped = value < 0 ? 0 : value > 1 ? 1 : value;
            if (clamped == this.value) return;
            this.value = clamped;
            Notify();
        }
    }

    void Start() { Notify(); }

    void Notify()
    {
        if (eventReceiver && !string.IsNullOrEmpty(functionName)) eventReceiver.SendMessage(functionName, value);
    }
}

// Lays its children out in a column, sorted by name when asked.
public class UIGrid : MonoBehaviour
{
    public bool repositionNow;
    public bool sorted;

    void Update()
    {
        if (!repositionNow) return;
        repositionNow = false;
        var children = transform.children.Where(c => c).ToList();
        if (sorted) children = children.OrderBy(c => c.name, System.StringComparer.Ordinal).ToList();
        transform.children = children;
        for (int i = 0; i < children.Count; i++) children[i].localPosition = new Vector3(0, -200 * i, 0);
    }
}

public class UITweener : MonoBehaviour
{
    public enum Method { Linear, EaseIn, EaseOut, EaseInOut, BounceIn, BounceOut }
    public Method method;

    // Brings the object to the tween's end (forward) or start.
    internal virtual void Play(bool forward) { }

    internal static T Get<T>(GameObject go) where T : UITweener
    {
        return go.GetComponent<T>() ?? go.AddComponent<T>();
    }
}

public class TweenPosition : UITweener
{
    public Vector3 from, to;

    public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
    {
        var tw = Get<TweenPosition>(go);
        tw.from = go.transform.localPosition;
        tw.to = pos;
        tw.Play(true);
        return tw;
    }
    internal override void Play(bool forward) { transform.localPosition = forward ? to : from; }
}

public class TweenRotation : UITweener { }

public class TweenScale : UITweener
{
    Vector3 from = Vector3.one, to = Vector3.one;

    public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
    {
        var tw = Get<TweenScale>(go);
        tw.from = go.transform.localScale;
        tw.to = scale;
        tw.Play(true);
        return tw;
    }
    internal override void Play(bool forward) { transform.localScale = forward ? to : from; }
}

public class TweenAlpha : UITweener
{
    public float to = 1;

    public static TweenAlpha Begin(GameObject go, float duration, float alpha)
    {
        var tw = Get<TweenAlpha>(go);
        tw.to = alpha;
        return tw;
    }
}

public class TweenColor : UITweener
{
    public Color to = Color.white;

    public static TweenColor Begin(GameObject go, float duration, Color color)
    {
        var tw = Get<TweenColor>(go);
        tw.to = color;
        return tw;
    }
}

// Plays the tweens of its object forward or back; as the game's button tweens are set, it shows the object
// when played forward and hides it after playing in reverse.
public class UIButtonTween : MonoBehaviour
{
    public void Play(bool forward)
    {
        if (forward) gameObject.SetActive(true);
        foreach (var tw in gameObject.components.OfType<UITweener>()) tw.Play(forward);
        if (!forward) gameObject.SetActive(false);
    }
}

public class SpringPanel : MonoBehaviour
{
    public Vector3 target;

    public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
    {
        var sp = go.GetComponent<SpringPanel>() ?? go.AddComponent<SpringPanel>();
        sp.target = pos;
        go.transform.localPosition = pos;
        return sp;
    }
}
