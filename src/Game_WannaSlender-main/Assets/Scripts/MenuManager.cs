using UnityEngine;

public class MenuManager : MonoBehaviour
{
    public static MenuManager Instance;
    [SerializeField] private GameObject[] menus;

    private void Awake()
    {
        Instance = this;
    }
    // mo menu co ten nay, dong cac menu khac
    public void OpenMenu(string menuName)
    {
        foreach (GameObject menu in menus)
        {
            menu.SetActive(menu.name == menuName);
        }
    }
}
