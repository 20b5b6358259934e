<?xml version="1.0" encoding="utf-8"?>
<!-- The goods file for the stock-taking device, made from the exported list (Lista/Dokument/Pozycje/DaneTowaru):
     one line per item, "barcode;symbol;name;price". It goes to the data folder's Inwentaryzator\ beside the parser. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="text" encoding="utf-8" />
  <xsl:template match="/">
    <xsl:for-each select="Lista/Dokument/Pozycje/DaneTowaru">
      <xsl:value-of select="concat(KodKreskowy, ';', Symbol, ';', Nazwa, ';', Cena, '&#10;')" />
    </xsl:for-each>
  </xsl:template>
</xsl:stylesheet>
