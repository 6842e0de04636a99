<?xml version="1.0" encoding="UTF-8"?>
<!-- Stand-in for SAT's cadenaoriginal_4_0.xslt (not SAT's file): "||" + the comprobante's attribute values in document order joined by "|" + "||",
     without Sello, Certificado, xsi:schemaLocation and the tfd:TimbreFiscalDigital. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform" xmlns:tfd="http://www.sat.gob.mx/TimbreFiscalDigital">
  <xsl:output method="text" encoding="UTF-8"/>
  <xsl:template match="/">
    <xsl:text>||</xsl:text>
    <xsl:for-each select="//*[not(ancestor-or-self::tfd:TimbreFiscalDigital)]/@*[local-name() != 'Sello' and local-name() != 'Certificado' and local-name() != 'schemaLocation']">
      <xsl:if test="position() &gt; 1">|</xsl:if>
      <xsl:value-of select="normalize-space(.)"/>
    </xsl:for-each>
    <xsl:text>||</xsl:text>
  </xsl:template>
</xsl:stylesheet>
