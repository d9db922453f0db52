using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Encyclopedia card for caught fish and found items, with arrows showing whether a new entry lies
/// to either side.
/// </summary>
public class DescriptionPanel : MonoBehaviour
{
    [SerializeField]
    GameObject panel;
    [SerializeField]
    Image img;
    [SerializeField]
    Text name;
    [SerializeField]
    Text desc;
    [SerializeField]
    GameObject bottleButton;
    [SerializeField]
    GameObject leftButton; //стрелка, которая показывает, что левее есть новый предмет, которого нет в карточке
    [SerializeField]
    GameObject rightButton; //стрелка, которая показывает, что правее есть новый предмет, которого нет в карточке

    void OnEnable()
    {
        loadItem(ItemInfo.getFirstOpenedMain());
        setLeftRightButtonState();
    }

    public void loadItem(ItemState item)
    {
        switch (item.type)
        {
            case ItemType.Fish:
                img.sprite = Resources.Load<Sprite>(item.id);
                // Fish sprites are mirrored with the negative x scale and enlarged.
                img.gameObject.transform.localScale = new Vector3(-1.75f, 1.75f, 1.75f);
                break;
            case ItemType.Other:
                img.sprite = Resources.Load<Sprite>("Info/Other/" + item.id);
                img.gameObject.transform.localScale = Vector3.one;
                break;
            default:
                break;
        }

        // Resizes the image to the loaded sprite, so the scale above applies on top of the native
        // size.
        img.SetNativeSize();

        name.text = ItemInfo.getName(item.id, item.type);
        desc.text = ItemInfo.getDescription(item.id, item.type);
    }

    public void next()
    {
        loadItem(ItemInfo.getNext());
        // Marks the shown entry as opened after moving, so the arrows reflect the new state.
        ItemInfo.setOpenStateMain();
        setLeftRightButtonState();
    }
    public void prev()
    {
        loadItem(ItemInfo.getPrev());
        ItemInfo.setOpenStateMain();
        setLeftRightButtonState();
    }
    public void open()
    {
        // Does nothing while time is already slowed or paused, so it never overrides another
        // pause.
        if(Time.timeScale < 0.99)
        {
            return;
        }
        // Game is paused while the panel is open; close restores time scale to 1.
        Time.timeScale = 0;
        panel.SetActive(true);
        ItemInfo.setOpenStateMain();
    }

    public void close()
    {
        Time.timeScale = 1;
        panel.SetActive(false);

        if (!ItemInfo.isFirstOpenedMain()) //каждая новая запись, которая появляется на стадии открытия бутылки,
        {                                  //не попадает под эту проверку, т.к. мы не включаем для них FirstOpen.
            bottleButton.SetActive(false); //при закрытии такого окна, напоминающего про бутылку также убирается
                                            //смотри addItemWithSwitch.
        }
    }

    public void addOther(string id)
    {
        //если добавили особую запись, то сразу выставляем, что она открыта
        ItemInfo.addItem(id, OpenStatus.OpenFirst, OpenStatus.Open, ItemType.Other); //открываем сразу FirstOpen, чтобы на этапе открытия описания рыбы
                                                                                    //не попадать под ситуацию, что мы смотрем то, что не было добавлено
                                                                                    //в стадии битвы
                                                                                    //чтобы не удалять FirstOpen, будем просто выставлять bottleButton
        bottleButton.SetActive(ItemInfo.isFirstOpenedMain());
    }

    void setLeftRightButtonState() //установка состояния стрелок (видны или нет, в зависимости от того, есть ли слева/справа от текущей записи новая)
    {
        rightButton.SetActive(ItemInfo.isNext());
        leftButton.SetActive(ItemInfo.isPrev());
    }
}
