// 街・ストックボックス系のファイルが using しているが、型を持たない名前空間

namespace AppConst { }
namespace Message { }
namespace Mst { }
namespace Title { }
namespace CryptUtils { }
namespace DeviceKit.Data { }
namespace Village.ArchitecturalMode { }
namespace FiveRocks.WebAPI { }
namespace FiveRocks.WebApi.MateLibrary { }
