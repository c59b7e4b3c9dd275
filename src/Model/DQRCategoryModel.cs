using System.Collections.Generic;

namespace QrDisplayTray.Model
{
    /// <summary>
    /// Layout settings for one screen area. Flags, sizes, coordinates and colors all arrive as
    /// strings such as "Y", "36" or "0x000000", so each must be parsed before use.
    /// </summary>
    public class DQRCategoryModel
    {
        /// <summary>
        /// The trailing comments on the right show example values for each field.
        /// </summary>
        public long CategoryId { get; set; }         //CatalogId
        public long DqrId { get; set; }             // 화면노출 영역 ID
        public string CategoryName { get; set; }     //CatalogName
        public string DQRName { get; set; }         // 화면 노출 영역 이름
        public string AddQr { get; set; }           // 장비입상식 QR 노출 여부        Y
        public string ImageWidth { get; set; }       // 이미지 가로 사이즈            WIDTH
        public string ImageHeight { get; set; }      // 이미지 세로 사이즈            HEIGHT
        public string Center { get; set; }          // 이미지 가운데 정렬            Y
        public string ImagePositionX { get; set; }   // 이미지 가로 좌표               0
        public string ImagePositionY { get; set; }   // 이미지 세로 좌표               0
        public string ExampleText { get; set; }      // 예시 안내 문구              [사용 방법]를 먼저 해주세요. 종착으로 바구니는 제외 처리가 적용 됩니다.
        public string FontFamily { get; set; }       // 폰트 종류                     NanumGothic
        public string FontColor { get; set; }       // 폰트 색상                     0x000000
        public string FontSize { get; set; }         // 폰트 사이즈                     36
        public string TextPositionX { get; set; }    // 안내문구 시작 위치 X            10
        public string TextPositionY { get; set; }    // 안내문구 시작 위치 Y            10
        /// <summary>
        /// Null when the message carries no image list, so check it before iterating.
        /// </summary>
        public List<DQRInfoDataModel> ImageData { get; set; }   // 보여줄 이미지 리스트

    }
}
