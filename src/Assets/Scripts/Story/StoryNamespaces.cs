// ストーリー系のファイルが using しているが、型を持たない名前空間

namespace Common { }
namespace CommonData { }
namespace CommonSystem { }
namespace Network { }
namespace Startup.Storage { }
namespace Dalsanix.Common.Xml { }
namespace Dalsanix.Story.Common.Http { }
namespace FiveRocks.DTO.Request { }
namespace FiveRocks.DTO.Response { }
namespace FiveRocks.UnityPlugin.Encrypt { }
