/*
 * Lists locales whose numeric values are Windows locale identifiers (LCIDs), so that
 * GlobalizedString can key its texts by casting CultureInfo.LCID straight to this type. Neutral
 * languages take their small primary-language number, and specific cultures add 1024 for each
 * sublanguage step. An LCID with no member here still casts to an unnamed ELocale value and works
 * as a key.
 */
using System;

namespace Privivan.Globalization
{
	////
	// Enumeration containing all languages entries, constains other languages categories
	////

	[Serializable]
	public enum ELocale
	{
		/// <summary>
		/// A null culture maps to None in GlobalizedString, so a lookup for a missing culture
		/// searches under 0.
		/// </summary>
		None = 0,

		ar = 1,
		/// <summary>
		/// 1025 = 1 × 1024 + 1, sublanguage 1 of Arabic; ar_IQ at 2049 is 2 × 1024 + 1.
		/// </summary>
		ar_SA = 1025,
		ar_IQ = 2049,
		ar_EG = 3073,
		ar_LY = 4097,
		ar_DZ = 5121,
		ar_MA = 6145,
		ar_IN = 7169,
		ar_OM = 8193,
		ar_YE = 9217,
		ar_SY = 10241,
		ar_JO = 11265,
		ar_LB = 12289,
		ar_KW = 13313,
		ar_AE = 14337,
		ar_BH = 15361,
		ar_QA = 16385,

		bg = 2,
		bg_BG = 1026,

		ca = 3,
		ca_ES = 1027,

		/// <summary>
		/// zh_CHT = 31748 is 31 × 1024 + 4, so it shares primary language 4 with this neutral
		/// entry.
		/// </summary>
		zh_CHS = 4,
		zh_TW = 1028,
		zh_CN = 2052,
		zh_HK = 3076,
		zh_SG = 4100,
		zh_MO = 5124,
		zh_CHT = 31748,

		cs = 5,
		cs_CZ = 1029,

		da = 6,
		da_DK = 1030,

		de = 7,
		de_DE = 1031,
		de_CH = 2055,
		de_AT = 3079,
		de_LU = 4103,
		de_LI = 5127,

		el = 8,
		el_GR = 1032,

		en = 9,
		en_US = 1033,
		en_GB = 2057,
		en_AU = 3081,
		en_CA = 4105,
		en_NZ = 5129,
		en_IE = 6153,
		en_ZA = 7177,
		en_JM = 8201,
		en_CB = 9225,
		en_BZ = 10249,
		en_TT = 11273,
		en_ZW = 12297,
		en_PH = 13321,

		es = 10,
		es_MX = 2058,
		es_ES = 3082,
		es_GT = 4106,
		es_CR = 5130,
		es_PA = 6154,
		es_DO = 7178,
		es_VE = 8202,
		es_CO = 9226,
		es_PE = 10250,
		es_AR = 11274,
		es_EC = 12298,
		es_CL = 13322,
		es_UY = 14346,
		es_PY = 15370,
		es_BO = 16394,
		es_SV = 17418,
		es_HN = 18442,
		es_NI = 19466,
		es_PR = 20490,

		fi = 11,
		fi_FI = 1035,

		fr = 12,
		fr_FR = 1036,
		fr_BE = 2060,
		fr_CA = 3084,
		fr_CH = 4108,
		fr_LU = 5132,
		fr_MC = 6156,

		he = 13,
		he_IL = 1037,
		hu = 14,
		hu_HU = 1038,

		ice = 15,
		is_IS = 1039,

		it = 16,
		it_IT = 1040,
		it_CH = 2064,

		ja = 17,
		ja_JP = 1041,

		ko = 18,
		ko_KR = 1042,

		nl = 19,
		nl_NL = 1043,
		nl_BE = 2067,

		no = 20,
		nb_NO = 1044,
		nn_NO = 2068,

		pl = 21,
		pl_PL = 1045,

		pt = 22,
		pt_BR = 1046,
		pt_PT = 2070,

		ro = 24,
		ro_RO = 1048,

		ru = 25,
		ru_RU = 1049,

		hr = 26,
		hr_HR = 1050,

		/// <summary>
		/// 2074 = 2 × 1024 + 26 and 3098 = 3 × 1024 + 26 share primary language 26 with hr, and
		/// have no neutral entry of their own.
		/// </summary>
		Lt_sr_SP = 2074,
		CY_sr_SP = 3098,

		sk = 27,
		sk_SK = 1051,

		sq = 28,
		sq_AL = 1052,

		sv = 29,
		sv_SE = 1053,
		sv_FI = 2077,

		th = 30,
		th_TH = 1054,

		tr = 31,
		tr_TR = 1055,

		ur = 32,
		ur_PK = 1056,

		id = 33,
		id_ID = 1057,

		uk = 34,
		uk_UA = 1058,

		be = 35,
		be_BY = 1059,

		sl = 36,
		sl_SI = 1060,

		et = 37,
		et_EE = 1061,

		lv = 38,
		lv_LV = 1062,

		lt = 39,
		lt_LT = 1063,

		fa = 41,
		fa_IR = 1065,

		vi = 42,
		vi_VN = 1066,

		hy = 43,
		hy_AM = 1067,

		az = 44,
		Lt_az_AZ = 1068,
		Cy_az_AZ = 2092,

		eu = 45,
		eu_ES = 1069,

		mk = 47,
		mk_MK = 1071,

		af = 54,
		af_ZA = 1078,

		ka = 55,
		ka_GE = 1079,

		fo = 56,
		fo_FO = 1080,

		hi = 57,
		hi_IN = 1081,

		ms = 62,
		ms_MY = 1086,
		ms_BN = 2110,

		kk = 63,
		kk_KZ = 1087,

		ky = 64,
		ky_KZ = 1088,

		sw = 65,
		sw_KE = 1089,

		uz = 67,
		Lt_uz_UZ = 1091,
		Cy_uz_UZ = 2115,

		tt = 68,
		tt_TA = 1092,

		pa = 70,
		pa_IN = 1094,

		gu = 71,
		gu_IN = 1095,

		ta = 73,
		ta_IN = 1097,

		te = 74,
		te_IN = 1098,

		kn = 75,
		kn_IN = 1099,

		mr = 78,
		mr_IN = 1102,

		sa = 79,
		sa_IN = 1103,

		mn = 80,
		mn_MN = 1104,

		gl = 86,
		gl_ES = 1110,

		kok = 87,
		kok_IN = 1111,

		syr = 90,
		syr_SY = 1114,

		div = 101,
		div_MV = 1125,

		/// <summary>
		/// 127 is the LCID of CultureInfo.InvariantCulture, so casting that culture lands on this
		/// member.
		/// </summary>
		Invariant = 127
	}
}
