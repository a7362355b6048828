using Other.UISupport;
using Things.Models;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A slot that shows a thing: its icon on its background, how many, and a time left when there is one.
/// </summary>
public class UIUpgradableResultSlot : MonoBehaviour
{
    [SerializeField] private Image _icon;
    [SerializeField] private Image _background;
    [SerializeField] private Text _count;
    [SerializeField] private Text _time;

    public void Set(Item item, int count, bool showIcon, bool showCount, int time = -1)
    {
        _icon.gameObject.SetActive(showIcon);
        IconsSet(item.Icon, item.BackgroundIcon);
        _count.gameObject.SetActive(showCount);
        _count.text = count.ToString();
        _time.gameObject.SetActive(time >= 0);
        _time.text = time >= 0 ? time.ToString() : string.Empty;
    }

    public void IconsSet(string icon, string background)
    {
        _icon.SetSprite(icon);
        _background.SetSprite(background);
    }

    public void Activate()
    {
        gameObject.SetActive(true);
    }

    public void Deactivate()
    {
        gameObject.SetActive(false);
    }
}
