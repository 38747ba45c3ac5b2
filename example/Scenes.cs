// The scenes' part of the host: what Unity's scene files hold, built in code. Each builder makes the scene's
// objects, wires their fields and buttons as the scene would, and keeps the prefabs under an inactive holder.
using System;
using System.Reflection;
using Photon.Pun;
using Photon.Realtime;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>
    /// Set by LoadGame just before the game scene loads, and read by GameScene to choose between
    /// sword and gun.
    /// </summary>
    static bool sword;

    /// <summary>
    /// Any name other than "Main" builds the game scene.
    /// </summary>
    public static void Build(string scene)
    {
        if (scene == "Main") MainScene();
        else GameScene();
    }

    // a logged-in player joins a room of that many players (the others are Player2, Player3, …); without a login the match is played offline
    public static void LoadGame(int players, bool withSword)
    {
        sword = withSword;
        // A fresh Room is made on each login, so InRoom is true again even after an earlier
        // LeaveRoom marked the previous room as left.
        PhotonNetwork.CurrentRoom = null;
        // With no PlayerInfo object, the ?. gives null and the game is offline too.
        if (PlayerInfo.Instance?.ID != null)
        {
            PhotonNetwork.CurrentRoom = new Room();
            PhotonNetwork.CurrentRoom.Players.Add(new Player { NickName = PhotonNetwork.NickName });
            for (int i = 2; i <= players; i++) PhotonNetwork.CurrentRoom.Players.Add(new Player { NickName = "Player" + i });
        }
        SceneManager.LoadScene("Game");
    }

    static void MainScene()
    {
        Add<PlayerInfo>("PlayerInfo");
        DangNhap dangNhap = Add<DangNhap>("DangNhap");
        GameObject canvas = Obj("Canvas");
        // Only login starts active; the rest wait for MenuManager.OpenMenu, which matches on these
        // object names.
        GameObject login = Obj("login", canvas), dangky = Obj("dangky", canvas, false), menu = Obj("menu", canvas, false),
            nhanvat = Obj("nhanvat", canvas, false), shop = Obj("shop", canvas, false), skins = Obj("skins", canvas, false);
        Wire(Add<MenuManager>("MenuManager", canvas), ("menus", new[] { login, dangky, menu, nhanvat, shop, skins }));
        // m and m2 start inactive and hold the two message texts wired below.
        GameObject m = Obj("m", login, false), m2 = Obj("m2", dangky, false);
        // Wire sets the fields by name through reflection. A name that matches no field makes
        // GetField return null, and SetValue then throws.
        Wire(dangNhap, ("username", Add<TMP_InputField>("username", login)), ("password", Add<TMP_InputField>("password", login)),
            ("dkusername", Add<TMP_InputField>("dkusername", dangky)), ("dkpassword", Add<TMP_InputField>("dkpassword", dangky)),
            ("dkpassword2", Add<TMP_InputField>("dkpassword2", dangky)), ("dkemail", Add<TMP_InputField>("dkemail", dangky)),
            ("message", Add<Text>("message", m)), ("message2", Add<Text>("message2", m2)), ("m", m), ("m2", m2), ("wait", Obj("wait", canvas, false)));
        Button("btnDangNhap", login, dangNhap.btnDangNhap);
        Button("DangKy", login, dangNhap.DangKy);
        Button("Show", login, dangNhap.Show);
        Button("btnDangKy", dangky, dangNhap.btnDangKy);
        Button("to_dangky", login, () => MenuManager.Instance.OpenMenu("dangky"));
        Button("to_login", dangky, () => MenuManager.Instance.OpenMenu("login"));
        // Each iteration has its own sub, so every lambda opens its own menu. The three "to_menu"
        // buttons share a name, and an index after click tells them apart.
        foreach (GameObject sub in new[] { nhanvat, shop, skins })
        {
            Button("to_" + sub.name, menu, () => MenuManager.Instance.OpenMenu(sub.name));
            Button("to_menu", sub, () => MenuManager.Instance.OpenMenu("menu"));
        }

        GameObject skinScrollView = Obj("SkinScrollView", nhanvat);
        // The skin list's Item is itself a Button with Icon and Ten children, while the shop's
        // Item below is a plain object whose btnBuy button holds the Gia text.
        GameObject skinItem = Add<Button>("Item", skinScrollView).gameObject;
        Add<Image>("Icon", skinItem);
        Add<Text>("Ten", skinItem);
        Wire(nhanvat.AddComponent<NhanVat>(), ("SkinScrollView", skinScrollView.transform), ("imgInfo", Add<Image>("imgInfo", nhanvat)),
            ("ten", Add<TMP_Text>("ten", nhanvat)), ("level", Add<TMP_Text>("level", nhanvat)), ("tien", Add<TMP_Text>("tien", nhanvat)));

        GameObject shopScrollView = Obj("ShopScrollView", shop);
        GameObject shopItem = Obj("Item", shopScrollView);
        Add<Image>("Icon", shopItem);
        Add<Text>("Ten", shopItem);
        Add<Text>("Gia", Add<Button>("btnBuy", shopItem).gameObject);
        Wire(shop.AddComponent<Shop>(), ("ShopScrollView", shopScrollView.transform), ("NoMoney", Add<Animator>("NoMoney", shop)), ("txtMoney", Add<Text>("txtMoney", shop)));

        Add<Skins>("Skins", skins);

        GameObject sample = Obj("DropdownSample", menu);
        TMP_Dropdown withPlaceholder = Add<TMP_Dropdown>("dropdownWithPlaceholder", sample);
        // Starts at -1, below every option index, unlike the other dropdown, which keeps 0.
        withPlaceholder.value = -1;
        DropdownSample dropdownSample = sample.AddComponent<DropdownSample>();
        Wire(dropdownSample, ("text", Add<TextMeshProUGUI>("text", sample)), ("dropdownWithoutPlaceholder", Add<TMP_Dropdown>("dropdownWithoutPlaceholder", sample)),
            ("dropdownWithPlaceholder", withPlaceholder));
        Button("btnDropdown", sample, dropdownSample.OnButtonClick);
    }

    static void GameScene()
    {
        Camera camera = Add<Camera>("Main Camera");
        // Tagged the way Unity's Camera.main looks for, and set back 10 units so it faces the
        // plane at z 0.
        camera.gameObject.tag = "MainCamera";
        camera.transform.position = new Vector3(0f, 0f, -10f);
        camera.gameObject.AddComponent<CameraFollowOffline>();

        // The holder is built inactive at the root, so the templates under it stay inactive and
        // out of Look's output.
        GameObject prefabs = Obj("Prefabs", null, false);
        // Bullet: radius 0.1, speed 10, gone after 3 seconds. Slash: radius 0.5, speed 5, 0.3
        // seconds. Only the bullet gets a damage value here.
        GameObject bullet = Shot("Bullet", prefabs, 0.1f, 10f, 3f);
        bullet.GetComponent<Bullet>().damage = 5f;
        GameObject slash = Shot("Slash", prefabs, 0.5f, 5f, 0.3f);
        GameObject explosion = Obj("Explosion", prefabs);
        GameObject canvas = Obj("Canvas");

        Controller player = Add<Controller>("Player");
        player.gameObject.tag = "Player";
        // Controller's fields are public, so they are set directly rather than through Wire.
        player.rg = player.gameObject.AddComponent<Rigidbody2D>();
        player.gameObject.AddComponent<Collider2D>();
        player.anim = player.gameObject.AddComponent<Animator>();
        player._as = player.gameObject.AddComponent<AudioSource>();
        // One flag drives all three settings: with the sword, the Gun object starts inactive and
        // Sword active, and the reverse with the gun. Hand stays active either way.
        player.hasRangeWeapon = !sword;
        player.gunSprite = Obj("Gun", player.gameObject, !sword).transform;
        player.gunRend = player.gunSprite.gameObject.AddComponent<SpriteRenderer>();
        player.gunTip = Obj("GunTip", player.gunSprite.gameObject).transform;
        // The tip sits half a unit along the gun's own x axis.
        player.gunTip.localPosition = new Vector3(0.5f, 0f, 0f);
        player.hand = Obj("Hand", player.gameObject).transform;
        player.swordSprite = Obj("Sword", player.hand.gameObject, sword).transform;
        player.swordRend = player.swordSprite.gameObject.AddComponent<SpriteRenderer>();
        player._swAnim = player.swordSprite.gameObject.AddComponent<Animator>();
        player.bulletPrefab = bullet;
        player.slashPrefab = slash;
        player.MyCurrentDamage = new CurrentDamage { mySlash = slash };
        player.healthBar = Add<Image>("HealthBar", canvas);
        player.DeadUI = Obj("DeadUI", canvas, false);
        player.thongBaoThuaUI = Obj("ThongBaoThua", canvas, false);
        // Of the three skill panels only Skill_HP_Plus starts active. Their cooldown and stamina
        // images start at fill 0 through Fill.
        player.Skill_HP_Plus = Obj("Skill_HP_Plus", canvas);
        player.HpPlusCD = Fill("HpPlusCD", player.Skill_HP_Plus);
        player.Atk_Spd_Plus = Obj("Atk_Spd_Plus", canvas, false);
        player.AtkSpdCD = Fill("AtkSpdCD", player.Atk_Spd_Plus);
        player.StaminaHealthBar = Fill("StaminaHealthBar", player.Atk_Spd_Plus);
        player.Atk_Plus = Obj("Atk_Plus", canvas, false);
        player.AtkCD = Fill("AtkCD", player.Atk_Plus);
        player.StaminaDamageBar = Fill("StaminaDamageBar", player.Atk_Plus);

        // All enemies share the one Explosion template. Only the three bosses' objects are handed
        // to the player.
        Enemy<EnemyFollowPlayer>("Zombie", 6f, 0f, explosion);
        Enemy<EnemyFollowPlayer>("Zombie", -6f, 3f, explosion);
        player.Boss_Zombie = Enemy<EnemyFollowPlayer>("Boss_Zombie", 0f, 7f, explosion).gameObject;
        player.Boss_Veget = Enemy<EnemyFollowPlayer>("Boss_Veget", -7f, -7f, explosion).gameObject;
        player.Boss_Fire = Enemy<EnemyFollowPlayer>("Boss_Fire", 7f, 7f, explosion).gameObject;
        Enemy<PigGreenScript>("PigGreen", 0f, -6f, explosion);
        Enemy<MonsterController>("Monster", 20f, 20f, explosion);
        // Bare tagged objects with no components, found only by their tags and positions.
        GameObject cungThu = Obj("CungThu"), phapSu = Obj("PhapSu");
        cungThu.tag = "CungThu";
        phapSu.tag = "PhapSu";
        cungThu.transform.position = new Vector3(18f, 18f, 0f);
        phapSu.transform.position = new Vector3(24f, 24f, 0f);
        Add<Text>("BatDau", canvas).gameObject.AddComponent<ShowTime>();

        // Offline, the scene ends here, with no RoomManager or GameMenu.
        if (!PhotonNetwork.InRoom) return;
        Add<RoomManager>("RoomManager");
        GameMenu gameMenu = Add<GameMenu>("GameMenu", canvas);
        gameMenu.RoiPhongUI = Obj("RoiPhongUI", canvas, false);
        Button("LeaveRoom", gameMenu.RoiPhongUI, gameMenu.LeaveRoom);
        gameMenu.ChienThangUI = Obj("ChienThangUI", canvas, false);
        gameMenu.txtMoney = Add<Text>("txtMoney", gameMenu.ChienThangUI);
        Button("LeaveRoomWin", gameMenu.ChienThangUI, gameMenu.LeaveRoomWin);
        gameMenu.BoardNofi = Obj("BoardNofi", canvas);
        // The notice template lives under the inactive Prefabs holder.
        gameMenu.PlayerNofi = Add<Text>("Nofi", prefabs).gameObject;
        gameMenu.textPlayer = Add<Text>("textPlayer", canvas);
    }

    // a bullet or a slash: flies, hurts what it touches, goes after its time
    static GameObject Shot(string name, GameObject parent, float radius, float speed, float destroyTime)
    {
        // A trigger overlaps rather than blocks, which is what Bullet's OnTriggerEnter2D needs.
        Collider2D collider = Add<Collider2D>(name, parent);
        collider.radius = radius;
        collider.isTrigger = true;
        collider.gameObject.AddComponent<Bullet>().speed = speed;
        collider.gameObject.AddComponent<DestroyTime>().destroyTime = destroyTime;
        return collider.gameObject;
    }

    // EnemyFollowPlayer, PigGreenScript and MonsterController share these fields
    static T Enemy<T>(string name, float x, float y, GameObject explosion) where T : Component, new()
    {
        T enemy = Add<T>(name);
        enemy.transform.position = new Vector3(x, y, 0f);
        enemy.gameObject.AddComponent<Collider2D>();
        Wire(enemy, ("speed", 1f), ("lineOfSite", 5f), ("anim", enemy.gameObject.AddComponent<Animator>()),
            ("fill", Add<Image>("Fill", enemy.gameObject)), ("explodePref", explosion));
        return enemy;
    }

    /// <summary>
    /// Image starts at fill 1, so this sets 0 to make cooldown bars start empty.
    /// </summary>
    static Image Fill(string name, GameObject parent)
    {
        Image image = Add<Image>(name, parent);
        image.fillAmount = 0f;
        return image;
    }

    /// <summary>
    /// Parenting with worldPositionStays false puts the object at its parent's origin, and a null
    /// parent leaves it at the root. Deactivation comes last.
    /// </summary>
    static GameObject Obj(string name, GameObject parent = null, bool active = true)
    {
        var obj = new GameObject(name);
        obj.transform.SetParent(parent?.transform, false);
        if (!active) obj.SetActive(false);
        return obj;
    }

    /// <summary>
    /// Each call makes a new object named name, so every component gets its own child.
    /// </summary>
    static T Add<T>(string name, GameObject parent = null) where T : Component, new() => Obj(name, parent).AddComponent<T>();

    static void Button(string name, GameObject parent, Action onClick) => Add<Button>(name, parent).onClick.AddListener(onClick);

    // the values a scene file holds for a script's fields, private ones too
    static void Wire(object target, params (string field, object value)[] fields)
    {
        // GetField looks at the target's runtime type, and with these flags it does not return
        // private fields declared in a base class.
        foreach ((string field, object value) in fields)
            target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
    }
}
