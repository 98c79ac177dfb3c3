using UnityEngine;

namespace JClass
{
	public enum EShopType
	{
		eUnitRandomBox = 0,
		eItemRandomBox,
		eAnyRandomBox,
		
		eMoneyBuy,
		eSpeedBattle,	// 배속구매
		eCashCharge,	// 캐쉬충전
		eCostumeBuy,	// 코스튬 구매
		
		/// <summary>
		/// Equals the member count (7); new shop types go above it.
		/// </summary>
		eMax,
	}
	
	public enum EMoneyType
	{
		eGold = 0,				// 골드
		eCubic,					// 큐빅
		eAdvCompass,			// 어드벤처 던전 나침반
		eBossCompass,			// 보스 던전 나침반
		eDimCompass,			// 차원의 틈 나침반
		
		eUnitCoupon,			// 유닛뽑기 쿠폰
		eItemCoupon,			// 아이템뽑기 쿠폰
		
		eFriendPoint,			// 우정포인트
		eFamePoint,				// 명성포인트
		eRedStone,				// 레드 진화석
		eBlueStone,				// 블루 진화석
		eGreenStone,			// 그린 진화석
		eWhiteStone,			// 화이트 진화석
		eBlackStone,			// 블랙 진화석
		eRandomBox,				// 뽑기권
		eCash,					// 캐시
		eCostume,				// 코스튬
		eSpeakerItem,			// 메가폰
		eGuildMessage,			// 길드 연맹 메세지
		
		eUnitCounpon_1,			// 샤니, 글로리아
		eUnitCounpon_2,			// 타이탄, 레인보우
		eUnitCounpon_3,			// 엠마, 로키
		eUnitCounpon_4,			// 라폴레타, 제피르
		eUnitCounpon_5,			// 시구르드, 시귀네
		eUnitCounpon_6,			// 확정 지휘관 쿠폰
		
		eUnitCounpon_1_3,		// 샤니, 글로리아, 엠마, 로키
		eUnitCounpon_2_4,		// 타이탄, 레인보우, 라폴레타, 제피르
		eUnitCounpon_2_5,		// 타이탄, 레인보우, 시구르드, 시귀네
		eUnitCounpon_4_6,		// 라폴레타, 제피르, 확정 지휘관
		
		eItemCounpon_1,			// 평범한 무기
		eItemCounpon_2,			// 레어 무기
		eItemCounpon_3,			// 심상치않은 악세사리
		eItemCounpon_4,			// 화려한 무기
		eItemCounpon_5,			// 고급스러운 무기
		eItemCounpon_6,			// 착용형 무기 확정권
		
		eItemCounpon_1_3,		// 평범한 무기, 심상치않은 악세사리
		eItemCounpon_2_4,		// 레어 무기, 화려한 무기
		eItemCounpon_2_5,		// 레어 무기, 고급스러운 무기
		eItemCounpon_4_6,		// 화려한 무기, 착용형 무기 확정권
		
		eCoupon_Upgrade,
		eCoupon_Evolve,
		ePmc,
		eLittleBear,
		eAncientGearMedal,
		eGoldSmith,
		ePoint,
		ePack,
		eEquipPack,
		ePostReward,
		
		/// <summary>
		/// Aliases reuse existing values, so a switch cannot list both an alias and its original as
		/// separate cases.
		/// </summary>
		cardUnit5 = eUnitCounpon_1,				// first unit coupon
		/// <summary>
		/// Unit coupons occupy the contiguous range cardUnit5..cardUnit5UnitCoupon (19 to 28); a
		/// member inserted inside it joins the range.
		/// </summary>
		cardUnit5UnitCoupon = eUnitCounpon_4_6,	// last unit coupon
		cardUnit5ItemCoupon = eItemCounpon_4_6,	// last item coupon
		
		/// <summary>
		/// Fixed at 100 rather than counting members (ePostReward is 48), so arrays sized by eMax
		/// keep unused slots.
		/// </summary>
		eMax = 100,
	}
	
	public enum ERewardType
	{
		eUNIT = 0,
		eITEM,
		eMAX
	}
	
}
