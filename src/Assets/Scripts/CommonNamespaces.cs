// トップ・ショップ・ビンゴ・ハントなどのファイルが using しているが、型を持たない名前空間

namespace CommonDefine { }
namespace DNUTF { }
namespace Inventory { }
namespace Utility { }
namespace Common.Scene.DataContainer.SceneNext { }
