// Stand-in for namespaces of libraries that game files import but use nothing from (DOTween,
// MaterialUI, BuildBundle, Fellowship.Utils, GamePackage.Link, Shop, Simple Android
// Notifications). This is a stand-in: the namespaces are declared empty.
namespace DG.Tweening
{
}

namespace MaterialUI
{
}

namespace BuildBundle
{
}

namespace Fellowship.Utils
{
}

namespace GamePackage.Link
{
}

namespace Shop
{
}

namespace Assets.SimpleAndroidNotifications
{
}
