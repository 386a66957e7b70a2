namespace Spine.Unity { }
namespace DevolverDigital.Localization { }
namespace DevolverDigital.SmallFry { }
namespace FilmColorGrading { }
namespace MyGUI { }
